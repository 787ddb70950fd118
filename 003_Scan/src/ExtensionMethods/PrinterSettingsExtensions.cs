using Scan.Settings;
using TELSALIA.Logic.TaskWrapper.Filter;

namespace Scan.ExtensionMethods;

public static class PrinterSettingsExtensions
{
    /// <summary>
    /// The printer's unprintable margins are cut off. With the colour calibration in use the image
    /// goes to the printer without colour management, as the calibration was made that way.
    /// </summary>
    public static void FillFilterOptions(this PrinterSettings settings, FilterCropOptions crop, ref FilterCollectionOptions options,
        bool isFile)
    {
        options.cropOptions = crop;
        if (settings.IsClcEnabled(isFile))
            options.iccOptions = FilterCollectionOptions.Default.iccOptions;
    }
}
