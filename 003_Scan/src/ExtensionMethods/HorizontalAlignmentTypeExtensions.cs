using CtxLog;
using Scan.DataTypes.Enums;

namespace Scan.ExtensionMethods;

public static class HorizontalAlignmentTypeExtensions
{
    /// <summary>
    /// The offset that places a scan of width inside maxWidth, e.g. width 600 in 1000 gives 0 at
    /// the left, 200 centred and 400 at the right. An unknown alignment is logged and taken as left.
    /// </summary>
    public static int CalculateOffsetX(this HorizontalAlignmentType alignment, int width, int maxWidth)
    {
        switch (alignment)
        {
            case HorizontalAlignmentType.Left:
                return 0;
            case HorizontalAlignmentType.Center:
                return (maxWidth - width) / 2;
            case HorizontalAlignmentType.Right:
                return maxWidth - width;
            default:
                Log.WriteLine(Log.Level.Error, $"Unknown alignment: {alignment}");
                return 0;
        }
    }
}
