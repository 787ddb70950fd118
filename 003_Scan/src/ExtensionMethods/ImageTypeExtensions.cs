/*
 * Sorts image types into colour, grayscale and black-and-white families, and splits the
 * black-and-white family into threshold and adaptive subgroups. Each predicate lists every known
 * type by name, so an unlisted value reaches the default branch, which logs an error. There the
 * colour check answers true and every other check answers false, so an unknown type is treated as
 * colour.
 */
using CtxLog;
using Scan.DataTypes.Enums;

namespace Scan.ExtensionMethods
{
    public static class ImageTypeExtensions
    {
        /// <summary>
        /// True for Color and ColorIndexed, so indexed colour still counts as colour.
        /// </summary>
        public static bool IsColorGroup(this ImageType imageType)
        {
            switch (imageType)
            {
                case ImageType.Color:
                case ImageType.ColorIndexed:
                    return true;
                case ImageType.Grayscale:
                case ImageType.BwAdaptive2006:
                case ImageType.BwAdaptive2012:
                case ImageType.BwErrorDiffused:
                case ImageType.BwThreshold:
                    return false;
                default:
                    // Unlike the other predicates, an unknown type answers true here, so it is
                    // counted as colour.
                    Log.WriteLine(Log.Level.Error, $"Unknown color mode: {imageType}");
                    return true;
            }
        }

        /// <summary>
        /// Only Grayscale itself belongs to this group.
        /// </summary>
        public static bool IsGrayscaleGroup(this ImageType imageType)
        {
            switch (imageType)
            {
                case ImageType.Grayscale:
                    return true;
                case ImageType.Color:
                case ImageType.ColorIndexed:
                case ImageType.BwAdaptive2006:
                case ImageType.BwAdaptive2012:
                case ImageType.BwErrorDiffused:
                case ImageType.BwThreshold:
                    return false;
                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown color mode: {imageType}");
                    return false;
            }
        }

        /// <summary>
        /// All four black-and-white variants belong here, which is the union of IsBwThresholdGroup
        /// and IsBwAdaptiveGroup.
        /// </summary>
        public static bool IsBwGroup(this ImageType imageType)
        {
            switch (imageType)
            {
                case ImageType.BwAdaptive2006:
                case ImageType.BwAdaptive2012:
                case ImageType.BwErrorDiffused:
                case ImageType.BwThreshold:
                    return true;
                case ImageType.Color:
                case ImageType.ColorIndexed:
                case ImageType.Grayscale:
                    return false;
                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown color mode: {imageType}");
                    return false;
            }
        }

        /// <summary>
        /// Error-diffused output is grouped with plain threshold, matching FillBwLevelThreshold,
        /// which gives both the same BwThreshold value.
        /// </summary>
        public static bool IsBwThresholdGroup(this ImageType imageType)
        {
            switch (imageType)
            {
                case ImageType.BwErrorDiffused:
                case ImageType.BwThreshold:
                    return true;
                case ImageType.BwAdaptive2006:
                case ImageType.BwAdaptive2012:
                case ImageType.Color:
                case ImageType.ColorIndexed:
                case ImageType.Grayscale:
                    return false;
                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown color mode: {imageType}");
                    return false;
            }
        }

        /// <summary>
        /// The 2006 and 2012 adaptive variants make up this subgroup; each has its own level
        /// setting in FillBwLevelThreshold.
        /// </summary>
        public static bool IsBwAdaptiveGroup(this ImageType imageType)
        {
            switch (imageType)
            {
                case ImageType.BwAdaptive2006:
                case ImageType.BwAdaptive2012:
                    return true;
                case ImageType.Color:
                case ImageType.ColorIndexed:
                case ImageType.Grayscale:
                case ImageType.BwErrorDiffused:
                case ImageType.BwThreshold:
                    return false;
                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown color mode: {imageType}");
                    return false;
            }
        }
    }
}
