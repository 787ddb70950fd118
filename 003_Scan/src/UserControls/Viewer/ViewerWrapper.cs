using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using CtxLog;
using GS.GUI.Viewer;
using Scan.DataTypes.Enums;
using Scan.ExtensionMethods;
using Scan.State;
using Scan.UserControls.MainWindowPanels;
using Scan.Viewer;
using TELSALIA.Logic.TaskWrapper.PInvoke.Types;

namespace Scan.UserControls.Viewer;

/// <summary>
/// Joins the viewer control, the engine's viewer chain that renders the memory image into it, the
/// viewer action panel and the crop and alignment in the viewer settings. The viewer works in
/// displayed (rotated and mirrored) coordinates, the crop setting in data coordinates.
/// </summary>
public class ViewerWrapper
{
    private readonly MemoryViewer viewer;
    private readonly ViewerActionPanel actionPanel;
    private readonly SharedState state;
    /// <summary>
    /// Redraws the image while it comes in, as the data grows.
    /// </summary>
    private readonly DispatcherTimer importTimer;
    private ViewerStateType viewerState = ViewerStateType.Empty;
    private bool taskInitialized;
    private IntPtr chain;

    public ViewerWrapper(ViewerWrapperOptions options)
    {
        viewer = options.Viewer;
        actionPanel = options.ActionPanel;
        state = options.State;
        importTimer = new DispatcherTimer(DispatcherPriority.Background, viewer.Dispatcher) { Interval = TimeSpan.FromMilliseconds(250) };
        importTimer.Tick += (_, _) => ShowImport();

        state.Update.SettingsUpdated += Update_SettingsUpdated;
        state.Events.ZoomChanged += (_, e) => viewer.SetZoom(e.Zoom);
        state.Events.ZoomRequested += (_, e) => Zoom(e.Zoom);
        state.Events.AlignmentChanged += (_, _) => UpdateTool();
        state.Events.CropExtendRequested += (_, _) => SetCrop(null);
        state.Events.CropRetractRequested += (_, _) => SetCrop(RectangleF.Intersect(viewer.ShownRectangle, DisplayedImage()));
        viewer.ZoomChanged += (_, _) => actionPanel.ZoomChanged(viewer.Setup.Sizes.Zoom);
        viewer.RectangleDrawn += (_, rect) => SetCrop(rect);
        viewer.LineDrawn += Viewer_LineDrawn;
        viewer.SizeChanged += Viewer_SizeChanged;
    }

    /// <summary>
    /// The engine is open: the viewer chain is made once the viewer has a size, and it shows no image yet.
    /// </summary>
    public async Task OnTaskInitialized()
    {
        taskInitialized = true;
        await CreateChain().ConfigureAwait(true);
        await ChangeState(ViewerStateType.Empty).ConfigureAwait(true);
        actionPanel.ZoomChanged(viewer.Setup.Sizes.Zoom);
    }

    public Task ChangeState(ViewerStateType newState)
    {
        Log.WriteLine(Log.Level.Debug, $"ViewerState: {viewerState} -> {newState}");
        viewerState = newState;
        importTimer.IsEnabled = newState == ViewerStateType.Importing;
        switch (newState)
        {
            case ViewerStateType.Empty:
                viewer.Clear();
                break;
            case ViewerStateType.Importing:
                ShowImport();
                break;
            case ViewerStateType.Exporting:
                Show();
                break;
            case ViewerStateType.Idle:
                Show();
                viewer.ZoomToRectangleWithBorder(DisplayedCrop());
                break;
        }

        UpdateTool();
        return Task.CompletedTask;
    }

    private void Update_SettingsUpdated(object? sender, EventArgs e)
    {
        if (viewerState == ViewerStateType.Idle)
            Show();
        UpdateTool();
    }

    private void ShowImport()
    {
        Show();
        viewer.ZoomRectangle(DisplayedImage());
    }

    /// <summary>
    /// The crop frame is shown only while the image can be worked on.
    /// </summary>
    private void Show()
    {
        viewer.Show(chain, DisplayedImage().Size);
        viewer.Frame = viewerState == ViewerStateType.Idle ? DisplayedCrop() : null;
    }

    /// <summary>
    /// Crop and align are the panel's two drawing tools; they only work on an idle image.
    /// </summary>
    private void UpdateTool()
    {
        if (viewerState != ViewerStateType.Idle)
            viewer.Tool = ViewerTool.None;
        else if (actionPanel.CropCheckBox.IsChecked == true)
            viewer.Tool = ViewerTool.Rectangle;
        else if (actionPanel.AlignCheckBox.IsChecked == true)
            viewer.Tool = ViewerTool.Line;
        else
            viewer.Tool = ViewerTool.None;
    }

    private void Zoom(ZoomType zoomType)
    {
        switch (zoomType)
        {
            case ZoomType.Selection:
                viewer.ZoomToRectangleWithBorder(DisplayedCrop());
                break;
            case ZoomType.CurrentlyShown:
                // The viewer's size changes in the coming layout pass; the same area is shown after it.
                var shown = viewer.ShownRectangle;
                viewer.Dispatcher.InvokeAsync(() => viewer.ZoomRectangle(shown), DispatcherPriority.Loaded);
                break;
            default:
                Log.WriteLine(Log.Level.Error, $"Unknown zoom: {zoomType}");
                break;
        }
    }

    /// <summary>
    /// Null crops to the whole image.
    /// </summary>
    private void SetCrop(RectangleF? rect)
    {
        if (viewerState != ViewerStateType.Idle)
            return;

        if (rect is { } crop)
            state.Data.SetCrop(crop);
        else
            state.Data.SetCrop();
        state.Update.SendSettingsUpdated(UpdateType.Setting, "Crop");
    }

    /// <summary>
    /// The line follows an edge that should be straight, so the image is turned back by its angle.
    /// The angle is drawn on the displayed image; a mirror flips its sign in the data, a turn keeps it.
    /// </summary>
    private void Viewer_LineDrawn(object? sender, float angle)
    {
        state.Settings.Current.Viewer.Alignment = state.Settings.Current.Task.RotateFlip.GetRotationInfo().Mirror ? angle : -angle;
        state.Update.SendSettingsUpdated(UpdateType.Setting, "Alignment");
    }

    /// <summary>
    /// The chain renders for one window size, so a new size needs a new chain; the viewer first
    /// gets its size while the engine is not open yet.
    /// </summary>
    private async void Viewer_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        if (!taskInitialized)
            return;

        if (chain != IntPtr.Zero)
        {
            var oldChain = chain;
            chain = IntPtr.Zero;
            var result = await state.Task.DestroyViewerChain(oldChain).ConfigureAwait(true);
            if (!result.IsOK())
                Log.WriteLine(Log.Level.Error, $"DestroyViewerChain: {result}");
        }

        await CreateChain().ConfigureAwait(true);
        if (viewerState != ViewerStateType.Empty)
            Show();
    }

    private async Task CreateChain()
    {
        // The viewer is hidden behind the logo until there is data; it gets its chain with its size.
        if (viewer.ActualWidth <= 0 || viewer.ActualHeight <= 0)
            return;

        var dpi = VisualTreeHelper.GetDpi(viewer);
        var created = await state.Task.CreateViewerChain(new ViewerChainOptions
        {
            window = (PresentationSource.FromVisual(viewer) as HwndSource)?.Handle ?? IntPtr.Zero,
            width = (int)Math.Round(viewer.ActualWidth * dpi.DpiScaleX),
            length = (int)Math.Round(viewer.ActualHeight * dpi.DpiScaleY),
        }).ConfigureAwait(true);
        if (!created.Result.IsOK())
        {
            created.Result.HandleErrorAsync(state.Task, state.GuiContext);
            return;
        }

        chain = created.Options.handle;
    }

    private RectangleF DisplayedImage()
    {
        var size = state.Data.GetDataSize();
        var rotation = state.Settings.Current.Task.RotateFlip.GetRotationInfo();
        return rotation.DegreesRotation % 180 == 0
            ? new RectangleF(0, 0, size.Width, size.Height)
            : new RectangleF(0, 0, size.Height, size.Width);
    }

    /// <summary>
    /// The crop setting in displayed coordinates: ToRotatedCoordinates maps displayed to data
    /// coordinates, and its inverse maps into an image of the displayed size. A mirrored turn is
    /// its own inverse; a plain turn is undone by the opposite turn.
    /// </summary>
    private RectangleF DisplayedCrop()
    {
        var rotation = state.Settings.Current.Task.RotateFlip.GetRotationInfo();
        var degrees = rotation.Mirror ? rotation.DegreesRotation : (360 - rotation.DegreesRotation) % 360;
        var displayed = DisplayedImage();
        return state.Settings.Current.Viewer.Crop.ToRotatedCoordinates(degrees, rotation.Mirror,
            new System.Drawing.Size((int)displayed.Width, (int)displayed.Height));
    }
}
