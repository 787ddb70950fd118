namespace Scan.DataTypes.Enums;

/// <summary>
/// What a save does when the output file already exists.
/// </summary>
public enum IfFileExistsType
{
    Ask,
    Overwrite
}
