namespace Scan.DataTypes.Enums;

/// <summary>
/// How a JPEG 2000 file is compressed.
/// </summary>
public enum Jpeg2000CompressionType
{
    Lossless,
    FixedRatio,
    FixedSize
}
