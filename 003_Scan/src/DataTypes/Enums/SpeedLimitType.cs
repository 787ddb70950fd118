namespace Scan.DataTypes.Enums;

/// <summary>
/// The speed limit the scanner is set to before a scan.
/// </summary>
public enum SpeedLimitType
{
    Fast
}
