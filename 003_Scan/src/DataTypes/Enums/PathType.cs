namespace Scan.DataTypes.Enums;

/// <summary>
/// The folders that hold XML files; Predefined is the one shipped with the program.
/// </summary>
public enum PathType
{
    Predefined
}
