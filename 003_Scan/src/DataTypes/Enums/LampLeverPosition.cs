namespace Scan.DataTypes.Enums;

/// <summary>
/// The positions of the two lamp levers, first lever then second.
/// </summary>
public enum LampLeverPosition
{
    UpUp,
    UpDown,
    DownUp,
    DownDown
}
