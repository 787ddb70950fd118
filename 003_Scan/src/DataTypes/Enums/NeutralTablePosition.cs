namespace Scan.DataTypes.Enums;

/// <summary>
/// The side the scanner table returns to when idle.
/// </summary>
public enum NeutralTablePosition
{
    Left,
    Right
}
