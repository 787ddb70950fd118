/*
 * Raises application-wide events for button presses, errors, history, zoom, crop, alignment and
 * lamp-lever changes. Most Send methods post the invocation to the GUI SynchronizationContext, so
 * they return at once and handlers run later on that context's thread. The error, history,
 * alignment, zoom and crop events instead invoke handlers synchronously on the caller's thread.
 * The posted lambdas read the event field only when they run, so the handler list in effect at
 * dispatch time is used, not the one at send time. Subscribers therefore need to know which kind
 * of event they listen to before touching controls.
 */
namespace Scan.State;

public class Events
{
    /// <summary>
    /// Every Post goes to this context, which is supplied by the creator and expected to be the GUI
    /// thread's context.
    /// </summary>
    private readonly SynchronizationContext guiContext;

    public Events(SynchronizationContext guiContext)
    {
        this.guiContext = guiContext;
    }

    public event EventHandler OpenFilePressed;

    /// <summary>
    /// Post queues the callback and does not wait, so the sender cannot see whether any handler ran
    /// or failed.
    /// </summary>
    public void SendOpenFilePressed(object sender) =>
        guiContext.Post(_ => OpenFilePressed?.Invoke(sender, EventArgs.Empty), null);

    public event EventHandler CloseImagePressed;

    public void SendCloseImagePressed(object sender) =>
        guiContext.Post(_ => CloseImagePressed?.Invoke(sender, EventArgs.Empty), null);

    public event EventHandler DeleteFilePressed;

    public void SendDeleteFilePressed(object sender) =>
        guiContext.Post(_ => DeleteFilePressed?.Invoke(sender, EventArgs.Empty), null);

    public event EventHandler<CtxResultEventArgs> ErrorOccurred;
    /// <summary>
    /// Invoked directly, so handlers run on whatever thread reports the error, before this method
    /// returns.
    /// </summary>
    public void SendErrorOccurred(object sender, CtxResult ctxResult) =>
        ErrorOccurred?.Invoke(sender, new CtxResultEventArgs { CtxResult = ctxResult });

    public event EventHandler<HistoryEventArgs> HistoryEvent;
    /// <summary>
    /// Index defaults to 0 and is only meaningful for the Index event type; History jumps to that
    /// entry, while Undo and Redo ignore it.
    /// </summary>
    public void SendHistoryEvent(object sender, HistoryEventType eventType, int index = 0) =>
        HistoryEvent?.Invoke(sender, new HistoryEventArgs { EventType = eventType, Index = index });

    public event EventHandler PrintPressed;

    public void SendPrintPressed(object sender) =>
        guiContext.Post(_ => PrintPressed?.Invoke(sender, EventArgs.Empty), null);

    public event EventHandler EmailPressed;

    public void SendEmailPressed(object sender) =>
        guiContext.Post(_ => EmailPressed?.Invoke(sender, EventArgs.Empty), null);

    public event EventHandler SavePressed;

    public void SendSavePressed(object sender) =>
        guiContext.Post(_ => SavePressed?.Invoke(sender, EventArgs.Empty), null);

    public event EventHandler ScanPressed;

    public void SendScanPressed(object sender) =>
        guiContext.Post(_ => ScanPressed?.Invoke(sender, EventArgs.Empty), null);

    public event EventHandler StopScanPressed;

    public void SendStopScanPressed(object sender) =>
        guiContext.Post(_ => StopScanPressed?.Invoke(sender, EventArgs.Empty), null);

    public event EventHandler StartOscilloscope;

    public void SendStartOscilloscope(object sender) =>
        guiContext.Post(_ => StartOscilloscope?.Invoke(sender, EventArgs.Empty), null);

    public event EventHandler CloseProgramPressed;

    public void SendCloseProgramPressed(object sender) =>
        guiContext.Post(_ => CloseProgramPressed?.Invoke(sender, EventArgs.Empty), null);

    public event EventHandler SleepPressed;

    public void SendSleepPressed(object sender) =>
        guiContext.Post(_ => SleepPressed?.Invoke(sender, EventArgs.Empty), null);

    public event EventHandler ShutDownPressed;

    public void SendShutDownPressed(object sender) =>
        guiContext.Post(_ => ShutDownPressed?.Invoke(sender, EventArgs.Empty), null);

    public event EventHandler AlignmentChanged;
    /// <summary>
    /// This event and the zoom and crop events below are raised synchronously, so the caller waits
    /// for every handler.
    /// </summary>
    public void SendAlignmentChanged(object sender) => AlignmentChanged?.Invoke(sender, EventArgs.Empty);

    public event EventHandler<ZoomChangedEventArgs> ZoomChanged;
    public void SendZoomChanged(object sender, float zoom) => ZoomChanged?.Invoke(sender, new ZoomChangedEventArgs { Zoom = zoom });

    public event EventHandler<ZoomRequestedEventArgs> ZoomRequested;
    public void SendZoomRequested(object sender, ZoomType zoom) => ZoomRequested?.Invoke(sender, new ZoomRequestedEventArgs { Zoom = zoom });

    public event EventHandler CropExtendRequested;
    public void SendCropExtendRequested(object sender) => CropExtendRequested?.Invoke(sender, EventArgs.Empty);

    public event EventHandler CropRetractRequested;
    public void SendCropRetractRequested(object sender) => CropRetractRequested?.Invoke(sender, EventArgs.Empty);

    public event EventHandler<LampLeverPositionChangedEventArgs> LampLeverPositionChanged;
    /// <summary>
    /// The position value is captured when the lambda is created, so the posted handler sees the
    /// value passed at send time.
    /// </summary>
    public void SendLampLeverPositionChanged(object sender, LampLeverPosition position) =>
        guiContext.Post(_ => LampLeverPositionChanged?.Invoke(sender, new LampLeverPositionChangedEventArgs { Position = position }), null);
}
