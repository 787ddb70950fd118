namespace Scan.DataTypes.Enums;

/// <summary>
/// Whether the scanner can scan now, or what has to happen first.
/// </summary>
public enum ReadyStatusType
{
    Ready,
    ReloadNeeded,
    UserNeeded,
    Moving
}
