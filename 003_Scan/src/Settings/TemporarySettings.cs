using System.Windows.Media;
using Scan.Helpers;

namespace Scan.Settings;

/// <summary>
/// What belongs to the image now loaded and is dropped with it: its files, the detected palette,
/// histogram and suggestions, and the metadata of its scan.
/// </summary>
public class TemporarySettings
{
    /// <summary>
    /// A new instance each time, as callers change it right away.
    /// </summary>
    public static TemporarySettings Default => new();

    public CurrentFileInfo CurrentFile { get; set; } = new();
    public CurrentFileInfo OpenedFile { get; set; } = new();
    public List<Color> Palette { get; set; } = new(SettingsHelper.PaletteDefault);
    public List<int> RawHistogram { get; set; } = new();
    public SuggestionType Suggestions { get; set; } = SuggestionType.None;
    public ImageMetaData CurrentScanMetaData { get; set; } = new();
}
