namespace Scan.DataTypes;

/// <summary>
/// The scanner limits read at the start of a scan.
/// </summary>
public struct ScanInfo
{
    public int MaxWidth { get; set; }
    public int MaxLength { get; set; }
    public bool IsManualLoadSupported { get; set; }
}
