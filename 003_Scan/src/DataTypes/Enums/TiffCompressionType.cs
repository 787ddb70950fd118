namespace Scan.DataTypes.Enums;

/// <summary>
/// Compression of colour and grayscale TIFF files.
/// </summary>
public enum TiffCompressionType
{
    Uncompressed,
    Lzw,
    Zip,
    Jpeg
}
