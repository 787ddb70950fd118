// Stand-in for GS.GUI.Viewer, the viewer control library: the real control is a renderer of the
// engine's memory image. This file is part of the stand-in, written from what Scan calls.
using System.Drawing;

namespace GS.GUI.Viewer;

/// <summary>
/// The geometry of the view: the window and image sizes, the zoom (window pixels per image pixel)
/// and the image point shown at the window's top-left corner.
/// </summary>
public class ViewerSizes
{
    public SizeF Window { get; set; }
    public SizeF Image { get; set; }
    public float Zoom { get; set; } = 1.0f;
    public PointF Origin { get; set; }
}
