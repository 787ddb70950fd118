using Scan.Helpers;

namespace Scan.Settings;

/// <summary>
/// A clockwise turn, then an optional mirror left to right.
/// </summary>
public class RotateFlipSettings
{
    public RotationType Rotation { get; set; } = SettingsHelper.RotationDefault;
    public bool Flip { get; set; } = SettingsHelper.FlipDefault;

    public bool PresetEquals(RotateFlipSettings preset) => Rotation == preset.Rotation && Flip == preset.Flip;

    public RotateFlipSettings Clone() => (RotateFlipSettings)MemberwiseClone();

    /// <summary>
    /// The turn in degrees (Right 90, Half 180, Left 270) and whether it is mirrored. An unknown
    /// rotation is logged and taken as none.
    /// </summary>
    public (int DegreesRotation, bool Mirror) GetRotationInfo()
    {
        var degrees = Rotation switch
        {
            RotationType.None => 0,
            RotationType.Right => 90,
            RotationType.Half => 180,
            RotationType.Left => 270,
            _ => LogAndReturnNone()
        };
        return (degrees, Flip);
    }

    private int LogAndReturnNone()
    {
        Log.WriteLine(Log.Level.Error, $"Unknown rotation: {Rotation}");
        return 0;
    }
}
