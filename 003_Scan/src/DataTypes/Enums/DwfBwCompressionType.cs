namespace Scan.DataTypes.Enums;

/// <summary>
/// Compression of black-and-white DWF files.
/// </summary>
public enum DwfBwCompressionType
{
    Uncompressed,
    Group4
}
