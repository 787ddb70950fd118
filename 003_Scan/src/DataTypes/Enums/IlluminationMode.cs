namespace Scan.DataTypes.Enums;

/// <summary>
/// The illumination (light cycle) used for a scan.
/// </summary>
public enum IlluminationMode
{
    White,
    A,
    AX,
    TAB,
    TABX
}
