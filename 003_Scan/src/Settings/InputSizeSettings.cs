using Scan.Helpers;

namespace Scan.Settings;

/// <summary>
/// The scanned area in internal units (1/1200 inch); an automatic side is found by size detection,
/// and Oversize is a percentage added to a fixed side.
/// </summary>
public class InputSizeSettings
{
    public bool AutoWidth { get; set; } = SettingsHelper.AutoWidthDefault;
    public bool AutoLength { get; set; } = SettingsHelper.AutoLengthDefault;
    public float Width { get; set; } = SettingsHelper.WidthDefault;
    public float Length { get; set; } = SettingsHelper.LengthDefault;
    public float Oversize { get; set; } = SettingsHelper.OversizeDefault;

    /// <summary>
    /// A size under a switched-on auto flag is not used, so it is not compared.
    /// </summary>
    public bool PresetEquals(InputSizeSettings preset)
    {
        return AutoWidth == preset.AutoWidth && AutoLength == preset.AutoLength
            && (AutoWidth || Width == preset.Width)
            && (AutoLength || Length == preset.Length)
            && Oversize == preset.Oversize;
    }

    public InputSizeSettings Clone() => (InputSizeSettings)MemberwiseClone();
}
