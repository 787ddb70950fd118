namespace Scan.DataTypes.Enums;

/// <summary>
/// What the program is doing right now; decides which buttons and overlays are active.
/// </summary>
public enum ActionState
{
    Initializing,
    Idle,
    MovingTable,
    Opening,
    Scanning,
    Oscilloscope,
    Saving,
    Printing,
    Emailing
}
