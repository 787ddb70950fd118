using System.Drawing;
using Scan.Settings;
using TELSALIA.Logic.TaskWrapper.Filter;

namespace Scan.ExtensionMethods;

public static class FilterSizeDetectResultExtensions
{
    /// <summary>
    /// The detected original in the image: left, right, top and bottom are its edges, found at
    /// dpiX by dpiY and scaled to the image's scan resolution, and the part outside the image is
    /// cut off. Example: edges 15, 1485, 10, 990 found at 150 dpi in a 300 dpi image of 3000x2000
    /// give (30, 20, 2940, 1960). A missing detection resolution is taken as the scan resolution.
    /// </summary>
    public static RectangleF GetDetectedRectangle(this FilterSizeDetectResult result, Size imageSize, ScanSettings scan)
    {
        var factorX = result.dpiX > 0 ? (float)scan.Resolution / result.dpiX : 1f;
        var factorY = result.dpiY > 0 ? (float)scan.Resolution / result.dpiY : 1f;
        var detected = RectangleF.FromLTRB(result.left * factorX, result.top * factorY,
            result.right * factorX, result.bottom * factorY);

        return RectangleF.Intersect(detected, new RectangleF(0, 0, imageSize.Width, imageSize.Height));
    }
}
