/*
 * Keeps an undo/redo list of cloned settings snapshots, each tagged with an ID, and a current
 * index into that list. Clear must run before Add, because the index starts at -1 and Add reads
 * the entry at the current index. Adding truncates any redo branch. Selecting an entry copies its
 * snapshot back into the current settings, and also into the preset when the entry is a preset
 * entry.
 */
namespace Scan.State;

public class History
{
    private readonly DataInfo data;
    private readonly AllSettings settings;
    private List<HistoryEntry> history;
    private int CurrentIndex { get; set; }
    public int Count => history.Count;
    public bool HasUndo => CurrentIndex > 0;
    /// <summary>
    /// With entries P, A, B and index 1, HasUndo and HasRedo are both true; at index 2 only HasUndo
    /// is.
    /// </summary>
    public bool HasRedo => CurrentIndex >= 0 && CurrentIndex < Count - 1;

    private const string PresetEntry = "Preset";
    public static string GetUniquePresetEntry() => $"{PresetEntry}_{Guid.NewGuid()}";
    /// <summary>
    /// The prefix match ignores case, so any ID created by GetUniquePresetEntry counts as a preset
    /// entry.
    /// </summary>
    private static bool IsPresetEntry(string id) => id.StartsWith(PresetEntry, StringComparison.OrdinalIgnoreCase);

    public History(DataInfo data, AllSettings settings)
    {
        this.data = data;
        this.settings = settings;
        history = new List<HistoryEntry>();
        CurrentIndex = -1;
    }

    public void Clear()
    {
        history.Clear();
        AddCurrentSettingsToHistory(GetUniquePresetEntry());
        CurrentIndex = 0;
    }

    public void Add(string id)
    {
        // A repeated ID steps back one place so the new snapshot replaces the current entry. For
        // example, with entries P, A and index 1, Add("A") truncates to P and then re-adds A,
        // merging consecutive changes that share an ID.
        if (history[CurrentIndex].ID == id)
        {
            CurrentIndex--;
        }
        history = history.Take(CurrentIndex + 1).ToList();

        // If the settings equal the entry now current, with 16-bit input taken into account,
        // nothing is added, and an entry dropped by the truncation stays removed.
        if (settings.Current.HistorySettingsEquals(history[CurrentIndex].Settings, data.Has16BitInput())) return;

        AddCurrentSettingsToHistory(id);
        CurrentIndex++;
    }

    private void AddCurrentSettingsToHistory(string id)
    {
        history.Add(new HistoryEntry
        {
            Settings = settings.Current.Clone(),
            ID = id
        });
    }

    public void Undo()
    {
        if (!HasUndo) return;
        SelectIndex(CurrentIndex - 1);
    }

    public void Redo()
    {
        if (!HasRedo) return;
        SelectIndex(CurrentIndex + 1);
    }

    public void SelectIndex(int index)
    {
        if (index < 0 || index >= history.Count) return;
        CurrentIndex = index;
        var cleanSettings = history[CurrentIndex].Settings;
        // The stored snapshot is cloned on the way out so later edits to the current settings
        // cannot change the history entry.
        settings.Current = cleanSettings.Clone();
        if (IsPresetEntry(history[CurrentIndex].ID))
        {
            settings.Preset = cleanSettings.Clone();
        }
    }

    public void HandleHistoryEvent(HistoryEventArgs args)
    {
        switch (args.EventType)
        {
            case HistoryEventType.Undo: Undo(); break;
            case HistoryEventType.Redo: Redo(); break;
            case HistoryEventType.Index: SelectIndex(args.Index); break;
            default: Log.WriteLine(Log.Level.Error, $"Unknown event type: {args.EventType}"); break;
        }
    }
}
