namespace Scan.DataTypes.Enums;

/// <summary>
/// Compression of black-and-white TIFF files.
/// </summary>
public enum TiffBwCompressionType
{
    Uncompressed,
    Group4
}
