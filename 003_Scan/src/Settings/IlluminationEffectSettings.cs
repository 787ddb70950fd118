using Scan.Helpers;

namespace Scan.Settings;

/// <summary>
/// How strongly the light cycles of a TABX scan are blended into a 3D surface effect.
/// </summary>
public class IlluminationEffectSettings
{
    public int Effect3D { get; set; } = SettingsHelper.Effect3dDefault;

    public bool PresetEquals(IlluminationEffectSettings preset) => Effect3D == preset.Effect3D;

    public IlluminationEffectSettings Clone() => (IlluminationEffectSettings)MemberwiseClone();
}
