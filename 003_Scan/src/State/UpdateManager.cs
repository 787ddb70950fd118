using System.Windows.Threading;

namespace Scan.State;

/// <summary>
/// Tells the panels that the settings changed. A Setting update first runs the detection on the
/// update worker, then records the change as an undo step and redraws; a Refresh only redraws.
/// The worker takes the Setting updates one after another, and every SettingsUpdated is raised on
/// the GUI thread.
/// </summary>
public class UpdateManager
{
    private readonly Dispatcher dispatcher;
    private readonly History history;
    private readonly object workerLock = new();
    private Task worker = Task.CompletedTask;

    public UpdateManager(Dispatcher dispatcher, History history)
    {
        this.dispatcher = dispatcher;
        this.history = history;
    }

    public event EventHandler? SettingsUpdated;

    /// <summary>
    /// Raised on the update worker rather than on the GUI thread: the handler blocks until the
    /// detection is done, and the detection would wait for the GUI thread it blocked.
    /// </summary>
    public event EventHandler? DetectionNeeded;

    /// <summary>
    /// The id names the changed control: repeated updates with the same id become one undo step.
    /// </summary>
    public void SendSettingsUpdated(UpdateType updateType, string? id = null)
    {
        if (updateType != UpdateType.Setting)
        {
            dispatcher.InvokeAsync(RaiseSettingsUpdated);
            return;
        }

        lock (workerLock)
        {
            worker = worker.ContinueWith(_ => UpdateSetting(id ?? ""), TaskScheduler.Default).Unwrap();
        }
    }

    private async Task UpdateSetting(string id)
    {
        try
        {
            DetectionNeeded?.Invoke(this, EventArgs.Empty);
        }
        catch (Exception ex)
        {
            // Logged so that the worker goes on with the next update.
            Log.LogException(ex);
        }

        await dispatcher.InvokeAsync(() =>
        {
            history.Add(id);
            RaiseSettingsUpdated();
        }).Task.ConfigureAwait(false);
    }

    /// <summary>
    /// The history starts over from the current settings.
    /// </summary>
    public void Reset()
    {
        history.Clear();
        dispatcher.InvokeAsync(RaiseSettingsUpdated);
    }

    /// <summary>
    /// Completes when every Setting update sent so far has been handled.
    /// </summary>
    public Task WaitForUpdateWorkerDone()
    {
        lock (workerLock)
        {
            return worker;
        }
    }

    private void RaiseSettingsUpdated() => SettingsUpdated?.Invoke(this, EventArgs.Empty);
}
