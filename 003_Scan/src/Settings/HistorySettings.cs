namespace Scan.Settings;

/// <summary>
/// The settings kept in each undo step: the task and the viewer's crop and alignment.
/// </summary>
public class HistorySettings
{
    public TaskSettings Task { get; set; } = new();
    public ViewerSettings Viewer { get; set; } = new();

    /// <summary>
    /// New settings with every default.
    /// </summary>
    public static HistorySettings Default => new();

    public HistorySettings Clone() => new() { Task = Task.Clone(), Viewer = Viewer.Clone() };

    /// <summary>
    /// The task settings that take effect (see TaskSettings.PresetEquals) and the crop and
    /// alignment.
    /// </summary>
    public bool HistorySettingsEquals(HistorySettings other, bool has16BitInput)
    {
        return Task.PresetEquals(other.Task, has16BitInput)
            && Viewer.Alignment == other.Viewer.Alignment && Viewer.Crop == other.Viewer.Crop;
    }
}
