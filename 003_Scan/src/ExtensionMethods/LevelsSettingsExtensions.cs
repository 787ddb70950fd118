/*
 * Copies tone and levels settings into several filter option structures, with the image type
 * deciding which fields apply. Brightness is skipped for black-and-white output, while despeckle
 * and hole-fill are set only for it. The colour-depth threshold field that gets written depends on
 * which black-and-white variant is chosen.
 */
using CtxLog;
using Scan.DataTypes.Enums;
using TELSALIA.Logic.TaskWrapper.Filter;
using Scan.Settings;

namespace Scan.ExtensionMethods
{
    public static class LevelsSettingsExtensions
    {
        public static void FillClcOptions(this LevelsSettings settings, ref FilterCLCOptions options)
        {
            options.whiteAdd = settings.EnhanceWhite;
            options.blackAdd = settings.EnhanceBlack;
        }

        public static void FillLutOptions(this LevelsSettings settings, ImageType imageType, ref FilterLutOptions options)
        {
            // For black-and-white types, brightness keeps whatever value options already held,
            // while contrast, the black and white points, gamma and inversion are always copied.
            if (!imageType.IsBwGroup())
                options.brightness = settings.Brightness;
            options.contrast = settings.Contrast;
            options.blackPoint = settings.BlackPoint;
            options.whitePoint = settings.WhitePoint;
            options.gamma = (float)settings.Gamma;
            options.negative = settings.Invert;
        }

        public static void FillDespeckleAndHolefillOptions(this LevelsSettings settings, ImageType imageType,
            ref FilterDespeckleOptions despeckleOptions, ref FilterHolefillOptions holefillOptions)
        {
            if (!imageType.IsBwGroup())
                return;
            despeckleOptions.size = settings.Despeckle;
            holefillOptions.size = settings.Holefill;
        }

        /// <summary>
        /// At most one nested option block is written per type; all other blocks keep their
        /// incoming values.
        /// </summary>
        public static void FillBwLevelThreshold(this LevelsSettings settings, ImageType imageType, ref FilterColorDepthOptions options)
        {
            switch (imageType)
            {
                case ImageType.Color:
                case ImageType.ColorIndexed:
                case ImageType.Grayscale:
                    // Colour and grayscale types have no black-and-white threshold, so nothing is
                    // set for them.
                    break;
                case ImageType.BwAdaptive2006:
                    options.bwAdaptiveOptions.bwa2006Options.level = settings.BwAdaptiveLevel2006;
                    break;
                case ImageType.BwAdaptive2012:
                    options.bwAdaptiveOptions.bwa2012Options.level = settings.BwAdaptiveLevel2012;
                    break;
                case ImageType.BwErrorDiffused:
                    // Error-diffused and plain threshold output both take the same BwThreshold
                    // setting, cast to byte.
                    options.bwThresholdOptions.threshold = (byte)settings.BwThreshold;
                    break;
                case ImageType.BwThreshold:
                    options.bwThresholdOptions.threshold = (byte)settings.BwThreshold;
                    break;
                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown color mode: {imageType}");
                    break;
            }
        }
    }
}
