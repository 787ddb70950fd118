namespace Scan.DataTypes.Enums;

/// <summary>
/// The brand look of the program.
/// </summary>
public enum SkinType
{
    Belmetor,
    Lorbevik
}
