/*
 * Zooms a memory viewer onto a rectangle with a border added around it.
 */
using System.Drawing;
using CtxLog;
using GS.GUI.Viewer;
using GS.GUI.Viewer.ExtensionMethods;

namespace Scan.ExtensionMethods
{
    public static class MemoryViewerExtensions
    {
        public static void ZoomToRectangleWithBorder(this MemoryViewer viewer, RectangleF rect, float margin = 10)
        {
            if (viewer == null)
            {
                Log.WriteLine(Log.Level.Error, $"{nameof(viewer)} == null");
                return;
            }

            // The margin, 10 by default, is given in window units and is converted to image units
            // from the viewer's current sizes before the rectangle is inflated.
            var margins = new SizeF(margin, margin).Window2ImageCoordinates(viewer.Setup.Sizes);
            var rectWithBorder = rect.AddInflate(margins);

            viewer.ZoomRectangle(rectWithBorder);
        }
    }
}
