namespace Scan.DataTypes.Enums;

/// <summary>
/// A step through the settings history.
/// </summary>
public enum HistoryEventType
{
    Undo,
    Redo,
    Index
}
