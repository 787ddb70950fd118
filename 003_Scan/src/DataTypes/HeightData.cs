namespace Scan.DataTypes;

/// <summary>
/// One laser's height reading of the original; an untrusted reading is not used.
/// </summary>
public struct HeightData
{
    public bool Trusted { get; set; }
    public float HeightInch { get; set; }
}
