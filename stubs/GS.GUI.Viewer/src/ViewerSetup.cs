// Stand-in for GS.GUI.Viewer, the viewer control library: the real control is a renderer of the
// engine's memory image. This file is part of the stand-in, written from what Scan calls.
namespace GS.GUI.Viewer;

/// <summary>
/// The viewer's current setup.
/// </summary>
public class ViewerSetup
{
    public ViewerSizes Sizes { get; } = new ViewerSizes();
}
