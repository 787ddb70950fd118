/*
 * Holds the sharpen and smoothen parameters of a task, starting from the SettingsHelper defaults;
 * TaskSettings compares them against a preset and copies them with the task.
 */
using Scan.Helpers;

namespace Scan.Settings;

public class SharpenSmoothenSettings
{
    public double SharpenRadius { get; set; } = SettingsHelper.SharpenRadiusDefault;
    public int SharpenAmount { get; set; } = SettingsHelper.SharpenAmountDefault;
    public int SharpenThreshold { get; set; } = SettingsHelper.SharpenThresholdDefault;
    public int SmoothenRadius { get; set; } = SettingsHelper.SmoothenRadiusDefault;
    public int SmoothenAmount { get; set; } = SettingsHelper.SmoothenAmountDefault;

    /// <summary>
    /// All five values count for every image type, and the radius is a double compared exactly.
    /// </summary>
    public bool PresetEquals(SharpenSmoothenSettings preset)
    {
        return SharpenRadius == preset.SharpenRadius && SharpenAmount == preset.SharpenAmount
            && SharpenThreshold == preset.SharpenThreshold
            && SmoothenRadius == preset.SmoothenRadius && SmoothenAmount == preset.SmoothenAmount;
    }

    /// <summary>
    /// Every field is a value type, so this memberwise copy shares nothing with the original.
    /// </summary>
    public SharpenSmoothenSettings Clone() => (SharpenSmoothenSettings)MemberwiseClone();
}
