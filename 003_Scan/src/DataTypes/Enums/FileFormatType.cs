namespace Scan.DataTypes.Enums;

/// <summary>
/// The output file formats.
/// </summary>
public enum FileFormatType
{
    Tiff,
    BigTiff,
    Bmp,
    Dwf,
    Jpeg,
    Jpeg2000,
    Pdf,
    PdfA,
    Png
}
