namespace Scan.DataTypes.Enums;

/// <summary>
/// Rotation clockwise: Right is 90, Half is 180 and Left is 270 degrees.
/// </summary>
public enum RotationType
{
    None,
    Right,
    Half,
    Left
}
