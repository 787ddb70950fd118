/*
 * Produces the localized display name for a ColorSpace value from the resource strings.
 */
using Scan.DataTypes.Enums;
using CtxLog;

namespace Scan.ExtensionMethods;

public static class ColorSpaceExtensions
{
    public static string Text(this ColorSpace colorSpace)
    {
        return colorSpace switch
        {
            ColorSpace.sRGB => Properties.Resources.ColorSpace_sRGB,
            ColorSpace.Adobe => Properties.Resources.ColorSpace_Adobe,
            ColorSpace.ProPhoto => Properties.Resources.ColorSpace_ProPhoto,
            ColorSpace.Device => Properties.Resources.ColorSpace_Device,
            _ => ReturnAndLogError(colorSpace),
        };
    }

    /// <summary>
    /// Unknown values are logged as errors and shown by their enum name, so the UI never gets an
    /// empty label.
    /// </summary>
    private static string ReturnAndLogError(ColorSpace colorSpace)
    {
        Log.WriteLine(Log.Level.Error, $"Unknown color space: {colorSpace}");
        return colorSpace.ToString();
    }
}
