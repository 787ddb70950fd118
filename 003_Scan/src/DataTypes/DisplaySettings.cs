using System.Windows;
using System.Windows.Media;

namespace Scan.DataTypes;

/// <summary>
/// A screen resolution in pixels; two settings are equal when both sizes match.
/// </summary>
public record struct DisplaySettings(int ResolutionX, int ResolutionY)
{
    /// <summary>
    /// The resolution the program's layout is made for.
    /// </summary>
    public static DisplaySettings Recommended => new(1920, 1080);

    /// <summary>
    /// The primary screen's resolution in pixels: WPF gives the screen size in device independent
    /// units, so it is scaled by the window's DPI, e.g. 1280 units at 150% are 1920 pixels.
    /// </summary>
    public static DisplaySettings GetPrimary(Window window)
    {
        var dpi = VisualTreeHelper.GetDpi(window);
        return new DisplaySettings((int)Math.Round(SystemParameters.PrimaryScreenWidth * dpi.DpiScaleX),
            (int)Math.Round(SystemParameters.PrimaryScreenHeight * dpi.DpiScaleY));
    }
}
