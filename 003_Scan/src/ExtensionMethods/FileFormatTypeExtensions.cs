using CtxLog;
using Scan.DataTypes.Enums;
using TELSALIA.Logic.TaskWrapper.File;

namespace Scan.ExtensionMethods;

/// <summary>
/// Unknown formats are logged and treated as TIFF.
/// </summary>
public static class FileFormatTypeExtensions
{
    /// <summary>
    /// Only TIFF, BigTIFF, JPEG 2000 and PNG keep 16 bits per channel.
    /// </summary>
    public static bool Supports16Bit(this FileFormatType format)
    {
        return format is FileFormatType.Tiff or FileFormatType.BigTiff or FileFormatType.Jpeg2000 or FileFormatType.Png;
    }

    /// <summary>
    /// The format's own name, which is not translated.
    /// </summary>
    public static string ButtonText(this FileFormatType format)
    {
        return format switch
        {
            FileFormatType.Tiff => "TIFF",
            FileFormatType.BigTiff => "BigTIFF",
            FileFormatType.Bmp => "BMP",
            FileFormatType.Dwf => "DWF",
            FileFormatType.Jpeg => "JPEG",
            FileFormatType.Jpeg2000 => "JPEG 2000",
            FileFormatType.Pdf => "PDF",
            FileFormatType.PdfA => "PDF/A",
            FileFormatType.Png => "PNG",
            _ => LogAndReturn(format, "TIFF")
        };
    }

    /// <summary>
    /// The file name extension with its dot, e.g. ".tif"; BigTIFF keeps the TIFF extension and PDF/A
    /// the PDF one.
    /// </summary>
    public static string Extension(this FileFormatType format)
    {
        return format switch
        {
            FileFormatType.Tiff or FileFormatType.BigTiff => ".tif",
            FileFormatType.Bmp => ".bmp",
            FileFormatType.Dwf => ".dwf",
            FileFormatType.Jpeg => ".jpg",
            FileFormatType.Jpeg2000 => ".jp2",
            FileFormatType.Pdf or FileFormatType.PdfA => ".pdf",
            FileFormatType.Png => ".png",
            _ => LogAndReturn(format, ".tif")
        };
    }

    public static DocumentFormatType TaskValue(this FileFormatType format)
    {
        return format switch
        {
            FileFormatType.Tiff => DocumentFormatType.Tiff,
            FileFormatType.BigTiff => DocumentFormatType.BigTiff,
            FileFormatType.Bmp => DocumentFormatType.Bmp,
            FileFormatType.Dwf => DocumentFormatType.Dwf,
            FileFormatType.Jpeg => DocumentFormatType.Jpeg,
            FileFormatType.Jpeg2000 => DocumentFormatType.Jpeg2000,
            FileFormatType.Pdf => DocumentFormatType.Pdf,
            FileFormatType.PdfA => DocumentFormatType.PdfA,
            FileFormatType.Png => DocumentFormatType.Png,
            _ => LogAndReturn(format, DocumentFormatType.Tiff)
        };
    }

    private static T LogAndReturn<T>(FileFormatType format, T value)
    {
        Log.WriteLine(Log.Level.Error, $"Unknown file format: {format}");
        return value;
    }
}
