using System.Drawing;
using CtxLog;

namespace Scan.ExtensionMethods;

public static class RectangleFExtensions
{
    /// <summary>
    /// Maps a rectangle of the displayed image, which is the data turned clockwise by
    /// degreesRotation and then mirrored left to right, back into the data, whose size is given:
    /// the mirror is undone first, then the turn. Example: data 400x300 turned by 90 shows as
    /// 300x400, and the displayed (0, 0, 100, 50) is the data's (0, 200, 50, 100). A turn that is
    /// not a multiple of 90 is logged and taken as none.
    /// </summary>
    public static RectangleF ToRotatedCoordinates(this RectangleF rect, int degreesRotation, bool mirror, Size size)
    {
        var degrees = (degreesRotation % 360 + 360) % 360;
        if (degrees % 90 != 0)
        {
            Log.WriteLine(Log.Level.Error, $"Invalid rotation: {degreesRotation}");
            degrees = 0;
        }

        var displayedWidth = degrees % 180 == 0 ? size.Width : size.Height;
        var x = mirror ? displayedWidth - rect.X - rect.Width : rect.X;
        var y = rect.Y;

        return degrees switch
        {
            90 => new RectangleF(y, size.Height - x - rect.Width, rect.Height, rect.Width),
            180 => new RectangleF(size.Width - x - rect.Width, size.Height - y - rect.Height, rect.Width, rect.Height),
            270 => new RectangleF(size.Width - y - rect.Height, x, rect.Height, rect.Width),
            _ => new RectangleF(x, y, rect.Width, rect.Height)
        };
    }
}
