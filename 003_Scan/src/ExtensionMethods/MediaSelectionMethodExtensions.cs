/*
 * Gives the display text for a media selection method, using localized resources for Source and
 * Media.
 */
using CtxLog;
using Scan.DataTypes.Enums;
using Scan.Properties;

namespace Scan.ExtensionMethods
{
    public static class MediaSelectionMethodExtensions
    {
        public static string Text(this MediaSelectionMethod method)
        {
            switch (method)
            {
                case MediaSelectionMethod.Source:
                    return Resources.MediaSelectionMethod_Source;
                case MediaSelectionMethod.Media:
                    return Resources.MediaSelectionMethod_Media;
                // None is an expected value and shows its enum name without logging, whereas an
                // unknown value shows its name too but is logged as an error.
                case MediaSelectionMethod.None:
                    return method.ToString();
                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown method: {method}");
                    return method.ToString();
            }
        }
    }
}
