using Scan.Helpers;

namespace Scan.Settings;

/// <summary>
/// Everything a preset sets: the scan, the image processing and the output file.
/// </summary>
public class TaskSettings
{
    /// <summary>
    /// The name of the preset these settings came from; empty before a preset is chosen.
    /// </summary>
    public string Preset { get; set; } = "";
    public ImageType ImageType { get; set; } = SettingsHelper.ImageTypeDefault;
    public ScanSettings Scan { get; set; } = new();
    public LevelsSettings Levels { get; set; } = new();
    public ColorSettings Color { get; set; } = new();
    public SharpenSmoothenSettings SharpenSmoothen { get; set; } = new();
    public RotateFlipSettings RotateFlip { get; set; } = new();
    public ResizeSettings Resize { get; set; } = new();
    public IlluminationEffectSettings IlluminationEffect { get; set; } = new();
    public OutputFileSettings OutputFile { get; set; } = new();

    /// <summary>
    /// A copy that shares no nested settings with this one.
    /// </summary>
    public TaskSettings Clone()
    {
        var clone = (TaskSettings)MemberwiseClone();
        clone.Scan = Scan.Clone();
        clone.Levels = Levels.Clone();
        clone.Color = Color.Clone();
        clone.SharpenSmoothen = SharpenSmoothen.Clone();
        clone.RotateFlip = RotateFlip.Clone();
        clone.Resize = Resize.Clone();
        clone.IlluminationEffect = IlluminationEffect.Clone();
        clone.OutputFile = OutputFile.Clone();
        return clone;
    }

    /// <summary>
    /// Every setting that takes effect: levels and colour settings count only where the image type
    /// uses them, and save as 16-bit only with 16-bit input.
    /// </summary>
    public bool PresetEquals(TaskSettings preset, bool has16BitInput)
    {
        return Preset == preset.Preset && ImageType == preset.ImageType
            && Scan.PresetEquals(preset.Scan)
            && Levels.PresetEquals(preset.Levels, ImageType)
            && Color.PresetEquals(preset.Color, ImageType)
            && SharpenSmoothen.PresetEquals(preset.SharpenSmoothen)
            && RotateFlip.PresetEquals(preset.RotateFlip)
            && Resize.PresetEquals(preset.Resize)
            && IlluminationEffect.PresetEquals(preset.IlluminationEffect)
            && OutputFile.PresetEquals(preset.OutputFile, has16BitInput);
    }
}
