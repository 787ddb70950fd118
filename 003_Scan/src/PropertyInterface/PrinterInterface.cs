using CtxLog;
using Scan.Settings;
using TELSALIA.Logic.TaskWrapper;
using TELSALIA.Logic.TaskWrapper.Filter;

namespace Scan.PropertyInterface;

/// <summary>
/// The printer job setup, written to and read from the engine's printer properties. A value the
/// engine refuses is logged and the print goes on with the engine's own value.
/// </summary>
public class PrinterInterface
{
    private const int MarginUnitsPerInch = 1000;

    private readonly ManagedTask task;

    public PrinterInterface(ManagedTask task)
    {
        this.task = task;
    }

    public Task SetJobName(string name) => Write(PropertyNames.PrinterJobName, name);

    public Task SetCopies(int copies) => Write(PropertyNames.PrinterCopies, copies);

    /// <summary>
    /// Chooses the printer with its paper and quality for the next print.
    /// </summary>
    public async Task Select(PrinterSettings settings)
    {
        await Write(PropertyNames.PrinterName, settings.Name).ConfigureAwait(true);
        await Write(PropertyNames.PrinterMediaSelection, (int)settings.MediaSelection).ConfigureAwait(true);
        await Write(PropertyNames.PrinterPaperSource, settings.PaperSource).ConfigureAwait(true);
        await Write(PropertyNames.PrinterQuality, settings.Quality).ConfigureAwait(true);
    }

    /// <summary>
    /// Selects the printer and returns its unprintable margins as the pixels to cut from an image
    /// of the given resolution, e.g. a 250/1000 inch margin at 300 dpi cuts 75 pixels.
    /// </summary>
    public async Task<FilterCropOptions> SetupPrinterMargins(PrinterSettings settings, int resolution)
    {
        await Select(settings).ConfigureAwait(true);
        return new FilterCropOptions
        {
            left = await ReadMargin(PropertyNames.PrinterMarginLeft, resolution).ConfigureAwait(true),
            right = await ReadMargin(PropertyNames.PrinterMarginRight, resolution).ConfigureAwait(true),
            top = await ReadMargin(PropertyNames.PrinterMarginTop, resolution).ConfigureAwait(true),
            bottom = await ReadMargin(PropertyNames.PrinterMarginBottom, resolution).ConfigureAwait(true),
        };
    }

    private async Task<int> ReadMargin(string name, int resolution)
    {
        var margin = await task.GetPropertyValue<int>(name).ConfigureAwait(true);
        if (!margin.Result.IsOK())
        {
            Log.WriteLine(Log.Level.Warning, $"{name}: {margin.Result}");
            return 0;
        }

        return (int)Math.Round((double)margin.Value * resolution / MarginUnitsPerInch);
    }

    private async Task Write<T>(string name, T value)
    {
        var result = await task.SetPropertyValue(name, value).ConfigureAwait(true);
        if (!result.IsOK())
            Log.WriteLine(Log.Level.Warning, $"{name} = {value}: {result}");
    }
}
