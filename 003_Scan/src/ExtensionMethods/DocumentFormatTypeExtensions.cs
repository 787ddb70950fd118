/*
 * Maps the program's DocumentFormatType back to the engine's FileFormatType, the reverse of
 * FileFormatTypeExtensions.TaskValue.
 */
using CtxLog;
using Scan.DataTypes.Enums;
using TELSALIA.Logic.TaskWrapper.File;

namespace Scan.ExtensionMethods;

public static class DocumentFormatTypeExtensions
{
    /// <summary>
    /// An unknown format is logged and treated as TIFF.
    /// </summary>
    public static FileFormatType Convert(this DocumentFormatType format)
    {
        // Each of the nine formats maps to the value of the same name, so a known format gives the
        // same value after TaskValue and then Convert.
        return format switch
        {
            DocumentFormatType.Tiff => FileFormatType.Tiff,
            DocumentFormatType.BigTiff => FileFormatType.BigTiff,
            DocumentFormatType.Bmp => FileFormatType.Bmp,
            DocumentFormatType.Dwf => FileFormatType.Dwf,
            DocumentFormatType.Jpeg => FileFormatType.Jpeg,
            DocumentFormatType.Jpeg2000 => FileFormatType.Jpeg2000,
            DocumentFormatType.Pdf => FileFormatType.Pdf,
            DocumentFormatType.PdfA => FileFormatType.PdfA,
            DocumentFormatType.Png => FileFormatType.Png,
            _ => LogAndReturnTiff(format)
        };
    }

    /// <summary>
    /// The error is logged, and the caller still gets a format it can go on with.
    /// </summary>
    private static FileFormatType LogAndReturnTiff(DocumentFormatType format)
    {
        Log.WriteLine(Log.Level.Error, $"Unknown format: {format}");
        return FileFormatType.Tiff;
    }
}
