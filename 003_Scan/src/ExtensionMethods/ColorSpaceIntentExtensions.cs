/*
 * Produces the localized display name for a ColorSpaceIntent value from the resource strings.
 */
using Scan.DataTypes.Enums;
using CtxLog;

namespace Scan.ExtensionMethods;

public static class ColorSpaceIntentExtensions
{
    public static string Text(this ColorSpaceIntent intent)
    {
        return intent switch
        {
            ColorSpaceIntent.AdjustedWhitePoint => Properties.Resources.ColorSpaceIntent_AdjustedWhitePoint,
            ColorSpaceIntent.AbsoluteWhitePoint => Properties.Resources.ColorSpaceIntent_AbsoluteWhitePoint,
            _ => ReturnAndLogError(intent),
        };
    }

    /// <summary>
    /// An unknown intent is logged and falls back to its enum name rather than to an empty string.
    /// </summary>
    private static string ReturnAndLogError(ColorSpaceIntent intent)
    {
        Log.WriteLine(Log.Level.Error, $"Unknown intent: {intent}");
        return intent.ToString();
    }
}
