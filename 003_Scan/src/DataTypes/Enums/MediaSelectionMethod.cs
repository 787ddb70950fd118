namespace Scan.DataTypes.Enums;

/// <summary>
/// How the printer paper is chosen.
/// </summary>
public enum MediaSelectionMethod
{
    None,
    Source,
    Media
}
