using System.Windows.Threading;
using Scan.Helpers;
using Scan.PropertyInterface;
using TELSALIA.Logic.TaskWrapper;
using TELSALIA.Logic.TaskWrapper.TaskEngine;

namespace Scan.State;

/// <summary>
/// What the window, its panels and the dialogs share: the settings, the engine with the scanner
/// and printer it drives, the loaded data with its undo history, and what the program is doing.
/// </summary>
public class SharedState : IDisposable
{
    /// <summary>
    /// The engine does not tell when a lamp lever is moved, so the position is read while idle.
    /// </summary>
    private readonly DispatcherTimer lampLeverTimer;
    private LampLeverPosition? lampLeverPosition;
    private bool disposed;

    public SharedState(Dispatcher dispatcher, SynchronizationContext guiContext, SystemSettings systemSettings)
    {
        GuiContext = guiContext;
        Settings = new AllSettings(systemSettings);
        Task = new ManagedTask();
        Events = new Events(guiContext);
        Data = new DataInfo(Task, Settings);
        History = new History(Data, Settings);
        Update = new UpdateManager(dispatcher, History);
        Scanner = new ScannerInterface(Task);
        Printer = new PrinterInterface(Task);

        // Undo and redo restore settings that were already detected, so they only redraw.
        Events.HistoryEvent += (_, e) =>
        {
            History.HandleHistoryEvent(e);
            Update.SendSettingsUpdated(UpdateType.Refresh);
        };
        lampLeverTimer = new DispatcherTimer(DispatcherPriority.Background, dispatcher) { Interval = TimeSpan.FromSeconds(1) };
        lampLeverTimer.Tick += LampLeverTimer_Tick;
    }

    public AllSettings Settings { get; }
    public UpdateManager Update { get; }
    public Events Events { get; }
    public DataInfo Data { get; }
    public History History { get; }
    public ManagedTask Task { get; }
    public ScannerInterface Scanner { get; }
    public PrinterInterface Printer { get; }
    public SynchronizationContext GuiContext { get; }
    public ActionState ActionState { get; set; } = ActionState.Initializing;
    public bool StopPressed { get; set; }
    public SettingsPanelState SettingsPanelState { get; private set; } = SettingsPanelState.Off;

    public void SetSettingsPanelState(SettingsPanelState panelState)
    {
        Log.WriteLine(Log.Level.Debug, $"SettingsPanelState: {SettingsPanelState} -> {panelState}");
        SettingsPanelState = panelState;
    }

    /// <summary>
    /// Opens the engine, which writes its logs to the service folder, with the scanner driver or,
    /// in demo mode, with the demo driver serving the demo image; the scanner search that follows
    /// reads the scanner. A failure is shown to the user.
    /// </summary>
    public async Task Initialize(bool demoMode)
    {
        var result = await Task.Initialize(PathHelper.ServicePath(),
            demoMode ? DriverSetup.Demo : DriverSetup.Scanner,
            demoMode ? PathHelper.DemoImage() : "").ConfigureAwait(true);
        if (!result.IsOK())
        {
            result.HandleInitializationError();
            return;
        }

        lampLeverTimer.Start();
    }

    private async void LampLeverTimer_Tick(object? sender, EventArgs e)
    {
        if (ActionState != ActionState.Idle)
            return;

        var position = await Scanner.GetLampLeverPosition().ConfigureAwait(true);
        if (position == lampLeverPosition)
            return;

        lampLeverPosition = position;
        Events.SendLampLeverPositionChanged(Scanner, position);
    }

    /// <summary>
    /// The window disposes the state both when it is disposed and when it closes; the engine is
    /// released the first time.
    /// </summary>
    public void Dispose()
    {
        if (disposed)
            return;

        disposed = true;
        lampLeverTimer.Stop();
        Task.Dispose();
        GC.SuppressFinalize(this);
    }
}
