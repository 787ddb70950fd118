using Scan.Helpers;

namespace Scan.Settings;

/// <summary>
/// Tone settings. A level under a switched-on auto flag is written by detection after each scan.
/// </summary>
public class LevelsSettings
{
    public bool AutoBlackPoint { get; set; } = SettingsHelper.AutoBlackPointDefault;
    public int BlackPoint { get; set; } = SettingsHelper.BlackPointDefault;
    public bool AutoWhitePoint { get; set; } = SettingsHelper.AutoWhitePointDefault;
    public int WhitePoint { get; set; } = SettingsHelper.WhitePointDefault;
    public bool AutoEnhanceBlack { get; set; } = SettingsHelper.AutoEnhanceBlackDefault;
    public int EnhanceBlack { get; set; } = SettingsHelper.EnhanceBlackDefault;
    public bool AutoEnhanceWhite { get; set; } = SettingsHelper.AutoEnhanceWhiteDefault;
    public int EnhanceWhite { get; set; } = SettingsHelper.EnhanceWhiteDefault;
    public double Gamma { get; set; } = SettingsHelper.GammaDefault;
    public int Brightness { get; set; } = SettingsHelper.BrightnessDefault;
    public int Contrast { get; set; } = SettingsHelper.ContrastDefault;
    public bool Invert { get; set; } = SettingsHelper.InvertDefault;
    public int Despeckle { get; set; } = SettingsHelper.DespeckleDefault;
    public int Holefill { get; set; } = SettingsHelper.HolefillDefault;
    public int BwThreshold { get; set; } = SettingsHelper.BwThresholdDefault;
    public int BwAdaptiveLevel2006 { get; set; } = SettingsHelper.BwAdaptiveLevel2006Default;
    public int BwAdaptiveLevel2012 { get; set; } = SettingsHelper.BwAdaptiveLevel2012Default;
    public int PaletteSize { get; set; } = SettingsHelper.PaletteSizeDefault;

    /// <summary>
    /// Compares the settings that apply to the image type: brightness not for black-and-white,
    /// despeckle and hole fill only for black-and-white, each binarisation level only for its own
    /// method and the palette size only for indexed colour. A detected level (auto on) is not
    /// compared.
    /// </summary>
    public bool PresetEquals(LevelsSettings preset, ImageType imageType)
    {
        return AutoBlackPoint == preset.AutoBlackPoint && (AutoBlackPoint || BlackPoint == preset.BlackPoint)
            && AutoWhitePoint == preset.AutoWhitePoint && (AutoWhitePoint || WhitePoint == preset.WhitePoint)
            && AutoEnhanceBlack == preset.AutoEnhanceBlack && (AutoEnhanceBlack || EnhanceBlack == preset.EnhanceBlack)
            && AutoEnhanceWhite == preset.AutoEnhanceWhite && (AutoEnhanceWhite || EnhanceWhite == preset.EnhanceWhite)
            && Gamma == preset.Gamma
            && Contrast == preset.Contrast
            && Invert == preset.Invert
            && (imageType.IsBwGroup() || Brightness == preset.Brightness)
            && (!imageType.IsBwGroup() || (Despeckle == preset.Despeckle && Holefill == preset.Holefill))
            && (!imageType.IsBwThresholdGroup() || BwThreshold == preset.BwThreshold)
            && (imageType != ImageType.BwAdaptive2006 || BwAdaptiveLevel2006 == preset.BwAdaptiveLevel2006)
            && (imageType != ImageType.BwAdaptive2012 || BwAdaptiveLevel2012 == preset.BwAdaptiveLevel2012)
            && (imageType != ImageType.ColorIndexed || PaletteSize == preset.PaletteSize);
    }

    public LevelsSettings Clone() => (LevelsSettings)MemberwiseClone();
}
