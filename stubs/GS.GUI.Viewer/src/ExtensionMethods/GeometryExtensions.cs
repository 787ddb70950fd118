// Stand-in for GS.GUI.Viewer, the viewer control library: the real control is a renderer of the
// engine's memory image. This file is part of the stand-in, written from what Scan calls.
using System.Drawing;

namespace GS.GUI.Viewer.ExtensionMethods;

public static class GeometryExtensions
{
    /// <summary>
    /// A size in window pixels as a size in image pixels, e.g. 10x10 at zoom 2 gives 5x5.
    /// </summary>
    public static SizeF Window2ImageCoordinates(this SizeF size, ViewerSizes sizes)
    {
        return new SizeF(size.Width / sizes.Zoom, size.Height / sizes.Zoom);
    }

    /// <summary>
    /// A window point as the image point shown there.
    /// </summary>
    public static PointF Window2ImageCoordinates(this PointF point, ViewerSizes sizes)
    {
        return new PointF(sizes.Origin.X + point.X / sizes.Zoom, sizes.Origin.Y + point.Y / sizes.Zoom);
    }

    /// <summary>
    /// An image point as the window point it is shown at.
    /// </summary>
    public static PointF Image2WindowCoordinates(this PointF point, ViewerSizes sizes)
    {
        return new PointF((point.X - sizes.Origin.X) * sizes.Zoom, (point.Y - sizes.Origin.Y) * sizes.Zoom);
    }

    /// <summary>
    /// The rectangle grown by the size on every side, e.g. (10, 10, 20, 20) grown by 5x5 gives
    /// (5, 5, 30, 30).
    /// </summary>
    public static RectangleF AddInflate(this RectangleF rect, SizeF size)
    {
        return new RectangleF(rect.X - size.Width, rect.Y - size.Height,
            rect.Width + 2 * size.Width, rect.Height + 2 * size.Height);
    }
}
