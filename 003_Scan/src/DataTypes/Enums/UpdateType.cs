namespace Scan.DataTypes.Enums;

/// <summary>
/// Why the panels are refreshed: Refresh only redraws, Setting also records a history step and may need detection.
/// </summary>
public enum UpdateType
{
    Refresh,
    Setting
}
