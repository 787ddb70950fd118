namespace Scan.Settings;

/// <summary>
/// The light cycle and the lamp lever position a scan needs.
/// </summary>
public class IlluminationSettings
{
    public IlluminationMode Mode { get; set; } = IlluminationMode.A;
    public LampLeverPosition LampLeverPosition { get; set; } = LampLeverPosition.UpUp;

    public bool PresetEquals(IlluminationSettings preset) => Mode == preset.Mode && LampLeverPosition == preset.LampLeverPosition;

    public IlluminationSettings Clone() => (IlluminationSettings)MemberwiseClone();
}
