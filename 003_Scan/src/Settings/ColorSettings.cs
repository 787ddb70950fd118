using Scan.Helpers;

namespace Scan.Settings;

/// <summary>
/// Colour balance and colour management; they apply to colour image types only.
/// </summary>
public class ColorSettings
{
    public int Red { get; set; } = SettingsHelper.BalanceDefault;
    public int Green { get; set; } = SettingsHelper.BalanceDefault;
    public int Blue { get; set; } = SettingsHelper.BalanceDefault;
    public int Saturation { get; set; } = SettingsHelper.SaturationDefault;
    public bool EnhanceGray { get; set; } = SettingsHelper.EnhanceGrayDefault;
    public bool EnableColorManagement { get; set; } = SettingsHelper.EnableColorManagementDefault;
    public bool AutoScannerProfile { get; set; } = SettingsHelper.AutoScannerProfileDefault;
    /// <summary>
    /// The ICC profile file used for the scanner when AutoScannerProfile is off.
    /// </summary>
    public string ScannerProfile { get; set; } = "";
    public ColorSpace ColorSpace { get; set; } = SettingsHelper.ColorSpaceDefault;
    public ColorSpaceIntent ColorSpaceIntent { get; set; } = SettingsHelper.ColorSpaceIntentDefault;

    /// <summary>
    /// Any two colour settings are equal for a non-colour image type; the scanner profile is not
    /// compared while the automatic profile is on.
    /// </summary>
    public bool PresetEquals(ColorSettings preset, ImageType imageType)
    {
        if (!imageType.IsColorGroup())
            return true;

        return Red == preset.Red && Green == preset.Green && Blue == preset.Blue
            && Saturation == preset.Saturation
            && EnhanceGray == preset.EnhanceGray
            && EnableColorManagement == preset.EnableColorManagement
            && AutoScannerProfile == preset.AutoScannerProfile
            && (AutoScannerProfile || ScannerProfile == preset.ScannerProfile)
            && ColorSpace == preset.ColorSpace
            && ColorSpaceIntent == preset.ColorSpaceIntent;
    }

    public ColorSettings Clone() => (ColorSettings)MemberwiseClone();
}
