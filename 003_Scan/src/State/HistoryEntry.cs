namespace Scan.State;

/// <summary>
/// One undo step: a copy of the settings and the id of the change that made it.
/// </summary>
public class HistoryEntry
{
    public required HistorySettings Settings { get; set; }
    public required string ID { get; set; }
}
