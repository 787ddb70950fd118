using Scan.Settings;
using TELSALIA.Logic.TaskWrapper.Memory;

namespace Scan.ExtensionMethods;

public static class HistorySettingsExtensions
{
    /// <summary>
    /// An export reads the crop of the memory image, in data pixels, straightened by the viewer's
    /// alignment.
    /// </summary>
    public static void FillSourceOptions(this HistorySettings settings, ref MemorySourceOptions options)
    {
        var crop = settings.Viewer.Crop;
        options.cropX = crop.X;
        options.cropY = crop.Y;
        options.cropWidth = crop.Width;
        options.cropLength = crop.Height;
        options.alignmentAngle = settings.Viewer.Alignment;
    }
}
