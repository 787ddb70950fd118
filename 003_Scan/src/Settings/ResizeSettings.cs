using Scan.Helpers;

namespace Scan.Settings;

/// <summary>
/// The output size in internal units (1/1200 inch); an automatic side follows the other side's
/// scale, and both automatic means no resize.
/// </summary>
public class ResizeSettings
{
    public bool AutoWidth { get; set; } = SettingsHelper.AutoScaleWidthDefault;
    public bool AutoLength { get; set; } = SettingsHelper.AutoScaleLengthDefault;
    public float Width { get; set; } = SettingsHelper.WidthDefault;
    public float Length { get; set; } = SettingsHelper.LengthDefault;

    /// <summary>
    /// A size under a switched-on auto flag is not used, so it is not compared.
    /// </summary>
    public bool PresetEquals(ResizeSettings preset)
    {
        return AutoWidth == preset.AutoWidth && AutoLength == preset.AutoLength
            && (AutoWidth || Width == preset.Width)
            && (AutoLength || Length == preset.Length);
    }

    public ResizeSettings Clone() => (ResizeSettings)MemberwiseClone();
}
