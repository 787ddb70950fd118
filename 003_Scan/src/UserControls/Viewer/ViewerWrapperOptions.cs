/*
 * Bundles the viewer control, its action panel and the shared state that ViewerWrapper's
 * constructor takes and subscribes to.
 */
using GS.GUI.Viewer;
using Scan.State;
using Scan.UserControls.MainWindowPanels;

namespace Scan.UserControls.Viewer;

public class ViewerWrapperOptions
{
    /// <summary>
    /// Being required, each property must be set in the object initializer that creates these
    /// options.
    /// </summary>
    public required MemoryViewer Viewer { get; set; }
    public required ViewerActionPanel ActionPanel { get; set; }
    public required SharedState State { get; set; }
}
