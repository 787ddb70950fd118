using Scan.DataTypes.Enums;

namespace Scan.DataTypes.CustomEventArgs;

/// <summary>
/// Index is only read for HistoryEventType.Index.
/// </summary>
public class HistoryEventArgs : EventArgs
{
    public HistoryEventType EventType { get; set; }
    public int Index { get; set; }
}
