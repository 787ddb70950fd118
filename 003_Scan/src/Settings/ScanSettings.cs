using Scan.Helpers;

namespace Scan.Settings;

/// <summary>
/// What the scanner is told before a scan.
/// </summary>
public class ScanSettings
{
    public int Resolution { get; set; } = SettingsHelper.ResolutionDefault;
    public bool AntiAliasing { get; set; } = SettingsHelper.AntiAliasingDefault;
    public bool ScanAs16Bit { get; set; } = SettingsHelper.ScanAs16BitDefault;
    public int ExposuresPerLine { get; set; } = SettingsHelper.ExposuresPerLineDefault;
    public bool ALE { get; set; } = SettingsHelper.AleDefault;
    public SpeedLimitType SpeedLimit { get; set; } = SettingsHelper.SpeedLimitDefault;
    public IlluminationSettings Illumination { get; set; } = new();
    public InputSizeSettings InputSize { get; set; } = new();

    /// <summary>
    /// Every scan setting, as the resolution, quality, illumination and input size buttons compare
    /// them.
    /// </summary>
    public bool PresetEquals(ScanSettings preset)
    {
        return ResolutionEquals(preset) && AntiAliasingEquals(preset) && QualityEquals(preset)
            && Illumination.PresetEquals(preset.Illumination) && InputSize.PresetEquals(preset.InputSize);
    }

    public bool ResolutionEquals(ScanSettings other) => Resolution == other.Resolution;

    public bool AntiAliasingEquals(ScanSettings other) => AntiAliasing == other.AntiAliasing;

    /// <summary>
    /// The quality settings: bit depth, exposures per line, ALE and speed limit.
    /// </summary>
    public bool QualityEquals(ScanSettings other)
    {
        return ScanAs16Bit == other.ScanAs16Bit && ExposuresPerLine == other.ExposuresPerLine
            && ALE == other.ALE && SpeedLimit == other.SpeedLimit;
    }

    /// <summary>
    /// A copy that shares no nested settings with this one.
    /// </summary>
    public ScanSettings Clone()
    {
        var clone = (ScanSettings)MemberwiseClone();
        clone.Illumination = Illumination.Clone();
        clone.InputSize = InputSize.Clone();
        return clone;
    }
}
