namespace Scan.DataTypes.Enums;

/// <summary>
/// The length unit shown to the user.
/// </summary>
public enum UnitType
{
    inch,
    mm
}
