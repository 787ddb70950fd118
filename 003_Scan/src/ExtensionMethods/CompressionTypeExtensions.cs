/*
 * Three overloads turn the colour TIFF, black-and-white TIFF and black-and-white DWF compression
 * settings into the engine's CompressionType, each with a switch over its own enum, and all three
 * share one logging fallback. The colour TIFF setting can give Lzw, Zip or Jpeg, while both
 * black-and-white settings give only Group4 or Uncompressed.
 */
using CtxLog;
using Scan.DataTypes.Enums;
using TELSALIA.Logic.TaskWrapper.File;

namespace Scan.ExtensionMethods;

/// <summary>
/// The engine's compression for each file compression setting; unknown values are logged and
/// stored uncompressed.
/// </summary>
public static class CompressionTypeExtensions
{
    /// <summary>
    /// For TIFF and BigTIFF output this fills the colour compression, and the black-and-white
    /// overload below fills the separate black-and-white compression.
    /// </summary>
    public static CompressionType TaskValue(this TiffCompressionType compression)
    {
        return compression switch
        {
            TiffCompressionType.Uncompressed => CompressionType.Uncompressed,
            TiffCompressionType.Lzw => CompressionType.Lzw,
            TiffCompressionType.Zip => CompressionType.Zip,
            TiffCompressionType.Jpeg => CompressionType.Jpeg,
            _ => LogAndReturnUncompressed(compression)
        };
    }

    public static CompressionType TaskValue(this TiffBwCompressionType compression)
    {
        return compression switch
        {
            TiffBwCompressionType.Uncompressed => CompressionType.Uncompressed,
            TiffBwCompressionType.Group4 => CompressionType.Group4,
            _ => LogAndReturnUncompressed(compression)
        };
    }

    public static CompressionType TaskValue(this DwfBwCompressionType compression)
    {
        return compression switch
        {
            DwfBwCompressionType.Uncompressed => CompressionType.Uncompressed,
            DwfBwCompressionType.Group4 => CompressionType.Group4,
            _ => LogAndReturnUncompressed(compression)
        };
    }

    /// <summary>
    /// It is generic so that all three enum types can share it; the value is used only in the log
    /// text.
    /// </summary>
    private static CompressionType LogAndReturnUncompressed<T>(T compression)
    {
        Log.WriteLine(Log.Level.Error, $"Unknown compression: {compression}");
        return CompressionType.Uncompressed;
    }
}
