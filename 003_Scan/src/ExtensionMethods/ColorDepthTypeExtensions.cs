/*
 * Translates the UI's ColorDepthType into the transfer engine's ImageType, and adds a check for
 * 16-bit depths. Unrecognized values are logged and fall back to Color.
 */
using Scan.DataTypes.Enums;
using CtxLog;
using TELSALIA.Logic.TaskWrapper.ImageTransfer;

namespace Scan.ExtensionMethods;

public static class ColorDepthTypeExtensions
{
    /// <summary>
    /// The 16-bit depths map to the same ImageType as their 8-bit counterparts. Bit depth is lost
    /// here and must be checked separately with Is16Bit.
    /// </summary>
    public static ImageType Convert(this ColorDepthType colorDepth)
    {
        return colorDepth switch
        {
            ColorDepthType.BW => ImageType.BwThreshold,
            ColorDepthType.Grayscale => ImageType.Grayscale,
            ColorDepthType.Indexed => ImageType.ColorIndexed,
            ColorDepthType.Color => ImageType.Color,
            ColorDepthType.Grayscale16bit => ImageType.Grayscale,
            ColorDepthType.Color16bit => ImageType.Color,
            _ => LogAndReturnDefaultImageType(colorDepth),
        };
    }

    private static ImageType LogAndReturnDefaultImageType(ColorDepthType colorDepth)
    {
        Log.WriteLine(Log.Level.Error, $"Unknown color depth: {colorDepth}");
        return ImageType.Color;
    }

    public static bool Is16Bit(this ColorDepthType colorDepth)
    {
        return colorDepth is ColorDepthType.Grayscale16bit or ColorDepthType.Color16bit;
    }
}
