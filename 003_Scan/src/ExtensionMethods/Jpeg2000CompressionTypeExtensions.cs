/*
 * Maps the JPEG 2000 compression choice both to display text and to the file task's compression
 * mode. Unknown values are logged as errors in both cases. Text then falls back to the enum name,
 * while the task value falls back to FixedRatio.
 */
using CtxLog;
using Scan.DataTypes.Enums;
using TELSALIA.Logic.TaskWrapper.File;
using Scan.Properties;

namespace Scan.ExtensionMethods
{
    public static class Jpeg2000CompressionTypeExtensions
    {
        /// <summary>
        /// Labels come from the localized resource strings, so they follow the current UI culture.
        /// </summary>
        public static string Text(this Jpeg2000CompressionType compression)
        {
            switch (compression)
            {
                case Jpeg2000CompressionType.Lossless:
                    return Resources.Compression_Lossless;
                case Jpeg2000CompressionType.FixedRatio:
                    return Resources.Compression_FixedRatio;
                case Jpeg2000CompressionType.FixedSize:
                    return Resources.Compression_FixedSize;
                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown compression: {compression}");
                    return compression.ToString();
            }
        }

        public static Jpeg2000CompressionModeType TaskValue(this Jpeg2000CompressionType compression)
        {
            switch (compression)
            {
                case Jpeg2000CompressionType.Lossless:
                    return Jpeg2000CompressionModeType.Lossless;
                case Jpeg2000CompressionType.FixedRatio:
                    return Jpeg2000CompressionModeType.FixedRatio;
                case Jpeg2000CompressionType.FixedSize:
                    return Jpeg2000CompressionModeType.FixedSize;
                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown compression: {compression}");
                    // An unknown value is passed on as FixedRatio, not Lossless.
                    return Jpeg2000CompressionModeType.FixedRatio;
            }
        }
    }
}
