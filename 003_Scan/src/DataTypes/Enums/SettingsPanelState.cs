namespace Scan.DataTypes.Enums;

/// <summary>
/// Which settings panel is open beside the viewer; Off means none.
/// </summary>
public enum SettingsPanelState
{
    Off,
    Illumination,
    Resolution,
    Quality,
    InputSize,
    Alpha,
    ImageType,
    Levels,
    Color,
    SharpenSmoothen,
    RotateFlip,
    Resize,
    Output,
    Effect3d,
    Position
}
