using Scan.Settings;
using TELSALIA.Logic.TaskWrapper.Filter;

namespace Scan.ExtensionMethods;

/// <summary>
/// The resize width and length are output sizes in 1/1200 inch; the engine scales by the factor
/// of each output size over the input's size. An automatic side, or an input side of unknown
/// size, gets 0 and follows the other side; with neither side given the image keeps its size.
/// </summary>
public static class ResizeSettingsExtensions
{
    private const float UnitsPerInch = 1200f;

    /// <summary>
    /// A scan straight to the file is scaled from the input size; an automatic input size is not
    /// known before the scan.
    /// </summary>
    public static void FillScaleOptions(this ResizeSettings settings, InputSizeSettings inputSize, ref FilterScaleOptions options)
    {
        Fill(settings, inputSize.AutoWidth ? 0 : inputSize.Width, inputSize.AutoLength ? 0 : inputSize.Length, ref options);
    }

    /// <summary>
    /// An export is scaled from the crop, whose pixels are at the current file's resolution.
    /// </summary>
    public static void FillScaleOptions(this ResizeSettings settings, ViewerSettings viewer, TemporarySettings temporary,
        ref FilterScaleOptions options)
    {
        var dpi = temporary.CurrentFile.Dpi;
        var width = dpi > 0 ? viewer.Crop.Width * UnitsPerInch / dpi : 0;
        var length = dpi > 0 ? viewer.Crop.Height * UnitsPerInch / dpi : 0;
        Fill(settings, width, length, ref options);
    }

    private static void Fill(ResizeSettings settings, float inputWidth, float inputLength, ref FilterScaleOptions options)
    {
        options.width = settings.AutoWidth || inputWidth <= 0 ? 0 : settings.Width / inputWidth;
        options.length = settings.AutoLength || inputLength <= 0 ? 0 : settings.Length / inputLength;
        options.enabled = options.width > 0 || options.length > 0;
    }
}
