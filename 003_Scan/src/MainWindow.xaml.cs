using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using Ctx.Errors;
using CtxLog;

using TELSALIA.Logic.IO.FileSystem;
using TELSALIA.Logic.OS;
using TELSALIA.Logic.TaskWrapper.TaskEngine;

using Scan.DataTypes;
using Scan.DataTypes.Enums;
using Scan.ExtensionMethods;
using Scan.Helpers;
using Scan.Settings;
using Scan.State;
using Scan.UserControls.Viewer;
using Scan.Viewer;
using Scan.Windows;

namespace Scan;

public partial class MainWindow : IDisposable
{
	private readonly CommandLineArguments arguments;
	private readonly SharedState state;
	private readonly ViewerWrapper viewer;
	private readonly TransferHandler transfer;
	private CancellationTokenSource emailCancelTokenSource = new CancellationTokenSource();
	private readonly DispatcherTimer updateStopButtonTimer = new DispatcherTimer();

	/// <summary>
	/// Initializes a new instance of the <see cref="MainWindow"/> class.
	/// </summary>
	/// <param name="arguments">The arguments with which the program was started.</param>
	/// <param name="systemSettings">The system settings</param>
	public MainWindow(CommandLineArguments arguments, SystemSettings systemSettings)
	{
		this.arguments = arguments;
		// Without a GUI synchronization context a plain SynchronizationContext is used, which
		// posts to the thread pool instead of the UI thread; this is only logged.
		if (SynchronizationContext.Current is null) {
			Log.WriteLine(Log.Level.Debug, "SynchronizationContext.Current == null");
		}
		state = new SharedState(Dispatcher, SynchronizationContext.Current ?? new SynchronizationContext(), systemSettings);
		state.Settings.RD.Enabled = arguments.RD;
		state.Settings.Alpha.Enabled = arguments.Alpha;
		transfer = new TransferHandler(state);

		InitializeComponent();

		StopButton.ToolTip = string.Format(Culture.UICulture, CompositeFormatResources.KeyboardShortcut, "F4");

		// The window stays disabled until Window_Loaded has finished initializing the state and
		// the start-up dialogs.
		IsEnabled = false;
		// The Viewer should always be the control at CenterPanel.ViewerPanel.Viewer
		viewer = new ViewerWrapper(new ViewerWrapperOptions
		{
			Viewer = CenterPanel.ViewerPanel.ViewerControl,
			ActionPanel = RightPanel.ViewerActionPanel,
			State = state,
		});
		InitializeSharedState();
		SubscribeToEvents();

		ChangeState(ActionState.Initializing);
	}

	public void Dispose()
	{
		// Dispose and OnClosed both dispose the shared state, so it may be disposed twice.
		state.Dispose();
		emailCancelTokenSource.Dispose();
		GC.SuppressFinalize(this);
	}

	protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
	{
		// When the program is being closed by ShutdownHelper the unsaved changes question was
		// already handled by the caller, so closing is let through without asking again.
		if (ShutdownHelper.IsClosingProgram) {
			return;
		}
		// OnClosing must decide synchronously, but saving first awaits this thread, so the close is
		// cancelled here and goes the Exit entry's way: ask, maybe save, park the scanner, close.
		e.Cancel = true;
		state.Events.SendCloseProgramPressed(this);
	}

	protected override void OnClosed(EventArgs e)
	{
		state.Dispose();
		base.OnClosed(e);
	}

	/// <summary>
	/// Initialize all usercontrols and helpers with the SharedState and initialize all handlers.
	/// </summary>
	private void InitializeSharedState()
	{
		TopPanel.State = state;
		LeftPanel.State = state;
		RightPanel.State = state;
		CenterPanel.State = state;
		// hack to access dependency of SettingsPanel
		TopPanel.SystemActionPanel.TransferHandler = transfer;

		// Set up update related events
		state.Update.DetectionNeeded += Update_DetectionNeeded;
		state.Update.SettingsUpdated += Update_SettingsUpdated;
		state.Update.Reset();
	}

	/// <summary>
	/// Handle the window loaded event.
	/// </summary>
	/// <param name="sender">The object that calls the event.</param>
	/// <param name="e">The event arguments.</param>
	private async void Window_Loaded(object sender, RoutedEventArgs e)
	{
		await state.Initialize(arguments.DemoMode).ConfigureAwait(true);
		// Do this before show window, so that no other windows are popped up while we are still showing the welcome screen
		await StartUpHelper.Run(this, state, arguments.DemoMode).ConfigureAwait(true);
		IsEnabled = true;
		// No data, so no empty image
		await viewer.OnTaskInitialized().ConfigureAwait(true);

		ChangeState(ActionState.Idle);
		state.Update.Reset();
	}

	/// <summary>
	/// Common thing when the connection changes state to or from transfering
	/// </summary>
	private void ChangeState(ActionState actionState, [CallerMemberName] string memberName = "",
		[CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
	{
		Log.WriteLine(Log.Level.Verbose, $"ActionState: {actionState}, Called from {Log.FormatCallerInfo(memberName, sourceFilePath, sourceLineNumber)}");
		state.ActionState = actionState;
		UpdateStopButtonEnabling();
		state.Update.SendSettingsUpdated(UpdateType.Refresh);
	}

	/// <summary>
	/// Subscribe to the events posted by usercontrols. 
	/// </summary>
	private void SubscribeToEvents()
	{
		state.Events.OpenFilePressed += Events_OpenFilePressed;
		state.Events.ScanPressed += Events_ScanPressed;
		state.Events.StartOscilloscope += Events_StartOscilloscope;
		state.Events.StopScanPressed += Events_StopScanPressed;
		state.Events.SavePressed += Events_SavePressed;
		state.Events.PrintPressed += Events_PrintPressed;
		state.Events.EmailPressed += Events_EmailPressed;
		state.Events.CloseImagePressed += Events_CloseImagePressed;
		state.Events.DeleteFilePressed += Events_DeleteFilePressed;
		state.Events.SleepPressed += Events_SleepPressed;
		state.Events.CloseProgramPressed += Events_CloseProgramPressed;
		state.Events.ShutDownPressed += Events_ShutDownPressed;
		Microsoft.Win32.SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;

		updateStopButtonTimer.Interval = TimeSpan.FromMilliseconds(100);
		// While a state asks for the timer, the stop button enabling is polled every 100 ms,
		// because the scanner condition it depends on does not raise an event.
		updateStopButtonTimer.Tick += (_, _) => UpdateStopButtonEnabling();
	}

	/// <summary>
	/// Called when the computer is about to resume from being suspended.
	/// The connection status may have changed while the computer was asleep.
	/// Ask the user to make sure the scanner is available.
	/// </summary>
	private void SystemEvents_PowerModeChanged(object sender, Microsoft.Win32.PowerModeChangedEventArgs e)
	{
		if (e.Mode != Microsoft.Win32.PowerModes.Resume) {
			return;
		}
		Log.AlwaysWriteLine(Log.Level.Verbose, "Resume");
		// Power events arrive on a system thread, so the work is posted to the GUI context before
		// touching windows or state. If no scanner is found after resume the program closes;
		// otherwise it returns to Idle.
		state.GuiContext.Post(_ => {
			ChangeState(ActionState.Initializing);
			if (!ScannerSearchDialog.Show(this, state, arguments.DemoMode)) {
				ShutdownHelper.CloseProgramNoScanner();
			}
			ChangeState(ActionState.Idle);
		}, null);
	}

	/// <summary>
	/// Decide if the stopbutton should be enabled or not.
	/// </summary>
	private async void UpdateStopButtonEnabling()
		=> StopButton.IsEnabled = !state.StopPressed && await state.ActionState.StopButtonIsEnabled(state.Scanner).ConfigureAwait(true);

	/// <summary>
	/// Handle when the settings are updated.
	/// </summary>
	private async void Update_SettingsUpdated(object? sender, EventArgs e)
	{
		await UpdateOverlay().ConfigureAwait(true);
		TopPanel.OnSettingsUpdated(sender, e);
		LeftPanel.OnSettingsUpdated(sender, e);
		RightPanel.OnSettingsUpdated(sender, e);
		CenterPanel.OnSettingsUpdated(sender, e);
	}

	private async Task UpdateOverlay()
	{
		// The main panel and overlay depend on both the action state and whether stop was pressed;
		// the stop button is hidden when the state gives no text for it.
		MainPanel.IsEnabled = await state.ActionState.ShouldEnableMainWindow(state.Scanner, state.StopPressed).ConfigureAwait(true);

		string content = state.ActionState.StopButtonText();
		StopButton.Content = content;
		StopButton.Visibility = string.IsNullOrEmpty(content)
			? Visibility.Collapsed
			: Visibility.Visible;

		ScanningOverlay.Visibility = await state.ActionState.ScanningOverlayVisibility(state.Scanner, state.StopPressed).ConfigureAwait(true);
		if (state.ActionState.ShouldStartTimer()) {
			updateStopButtonTimer.Start();
		} else {
			updateStopButtonTimer.Stop();
		}
	}

	/// <summary>
	/// Open a file.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The eventargs.</param>
	private async void Events_OpenFilePressed(object? sender, EventArgs e)
	{
		if (!await HandleUnsavedChanges(UnsavedChangesDialogType.OpenFile).ConfigureAwait(true)) {
			return;
		}

		string filename = FileDialogHelper.Open(this);
		if (string.IsNullOrEmpty(filename)) {
			return;
		}
		state.SetSettingsPanelState(SettingsPanelState.Off);
		state.Settings.Current.Viewer.Reset();
		await DoTransfer(ActionState.Opening, ViewerStateType.Importing, () => transfer.OpenFile(filename)).ConfigureAwait(true);
	}

	/// <summary>
	/// Scan an image.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The eventargs.</param>
	private async void Events_ScanPressed(object? sender, EventArgs e)
	{
		if (!await HandleUnsavedChanges(UnsavedChangesDialogType.Scan).ConfigureAwait(true)) {
			return;
		}
		if (!await HandleLampLeverPosition().ConfigureAwait(true)) {
			return;
		}
		if (!await CalibrateDialog.ShowIfNeeded(this, state).ConfigureAwait(true)) {
			return;
		}

		// Batch mode repeats single scans until Batch is turned off, which HandleStopScanning
		// does, or until a scan or the ready wait fails.
		if (state.Settings.RD.Batch) {
			await ScanBatch().ConfigureAwait(true);
		} else {
			await ScanOnce().ConfigureAwait(true);
		}
	}

	private async Task<bool> HandleScannerCommunicationError()
	{
		if (await state.Scanner.GetOriginalStatus(false).ConfigureAwait(true) == OriginalStatusType.CommunicationError) {
			StyledMessageBox.Show(Properties.Resources.MainWindow_ScannerNotReadyCommunicationErrorText, Properties.Resources.MainWindow_ScannerNotReadyTitle);
			return false;
		}
		return true;
	}

	private async Task<bool> HandleLampLeverPosition()
	{
		if (!await HandleScannerCommunicationError().ConfigureAwait(true)) {
			return false;
		}
		// On a wrong lamp lever position the illumination settings panel is opened so the user can
		// fix it before scanning again.
		if (await state.Scanner.HasLampLeverPosition(state.Settings.Current.Task.Scan.Illumination.LampLeverPosition).ConfigureAwait(true)) {
			return true;
		}
		StyledMessageBox.Show(Properties.Resources.MainWindow_WrongLampLeverPositionText, Properties.Resources.MainWindow_WrongLampLeverPositionTitle);
		state.SetSettingsPanelState(SettingsPanelState.Illumination);
		state.Update.SendSettingsUpdated(UpdateType.Refresh);
		return false;
	}

	private async Task<bool> ScanOnce()
	{
		if (!DirectoryHelper.Check(this, state.Settings.Current.Task.OutputFile)) {
			return false;
		}

		// The previous image is closed before the table is moved, so it is gone even if the
		// scanner then turns out not to be ready.
		await DoCloseScan().ConfigureAwait(true);

		// Check scanner is ready
		if (!await WaitForScannerReady(IsReadyOptions.None, TableMoveType.ToLeft)) {
			return false;
		}
		// so it is visualized that a new image is acquired
		state.Settings.Current.Viewer.Reset();

		return await DoTransfer(ActionState.Scanning, ViewerStateType.Importing, transfer.Scan).ConfigureAwait(true);
	}

	private async Task<bool> WaitForScannerReady(IsReadyOptions options, TableMoveType moveType, CancellationToken cancelToken = default)
	{
		ChangeState(ActionState.MovingTable);
		try {
			if (!await HandleScannerCommunicationError().ConfigureAwait(true)) {
				return false;
			}
			// Loops until the scanner is Ready. ReloadNeeded moves the table and polls again after
			// 100 ms; Moving polls every 100 ms until cancelled; UserNeeded shows a message and
			// gives up. Any other status repeats the query without delay.
			while (true) {
				ReadyStatusType status = await state.Scanner.GetReadyStatus(options).ConfigureAwait(true);
				switch (status) {
				case ReadyStatusType.Ready:
					return true;
				case ReadyStatusType.ReloadNeeded:
					if (!await state.Scanner.MoveTable(moveType, 0, cancelToken).ConfigureAwait(true)) {
						return false;
					}
					await Task.Delay(TimeSpan.FromMilliseconds(100), cancelToken).ConfigureAwait(true);
					continue;
				case ReadyStatusType.UserNeeded:
					StyledMessageBox.Show(Properties.Resources.MainWindow_ScannerNotReadyText,
						Properties.Resources.MainWindow_ScannerNotReadyTitle);
					return false;
				case ReadyStatusType.Moving:
					if (cancelToken.IsCancellationRequested) {
						return false;
					}
					await Task.Delay(TimeSpan.FromMilliseconds(100), cancelToken).ConfigureAwait(true);
					continue;
				}
			}
		} finally {
			// Always returns to Idle, also on failure or cancellation; DoTransfer then sets its
			// own action state.
			ChangeState(ActionState.Idle);
		}
	}

	private async Task ScanBatch()
	{
		while (state.Settings.RD.Batch) {
			if (!await ScanOnce().ConfigureAwait(true)) {
				return;
			}
			if (!await state.Scanner.WaitForScannerReady(CancellationToken.None).ConfigureAwait(true)) {
				return;
			}
		}
	}

	/// <summary>
	/// Start oscilloscope.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The eventargs.</param>
	private async void Events_StartOscilloscope(object? sender, EventArgs e)
	{
		// I first started with IsReadyOptions.AllowAfterLastMeasure | IsReadyOptions.AllowUnknown, so you can continue from where you were in calibration
		// But this was to complex to download from scanner, so let just do it for now
		TableMoveType moveType = state.Settings.System.NeutralTablePosition.ToTableMoveType();
		if (!await WaitForScannerReady(IsReadyOptions.AllowMoved | IsReadyOptions.AllowUnknown, moveType))
			return;

		CenterPanel.SettingsPanel.PositionPanel.TransferStarting = true;
		await DoTransfer(ActionState.Oscilloscope, ViewerStateType.Idle, transfer.Oscilloscope).ConfigureAwait(true);
	}

	/// <summary>
	/// Stop the current scan or transfer.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The eventargs.</param>
	private async void Events_StopScanPressed(object? sender, EventArgs e)
		=> await HandleStopScanning().ConfigureAwait(true);

	private async Task HandleStopScanning()
	{
		state.StopPressed = true;
		state.Settings.RD.Batch = false;
		state.Update.SendSettingsUpdated(UpdateType.Refresh);
		UpdateStopButtonEnabling();
		// The e-mail send is not part of the transfer handler, so it has its own token that is
		// cancelled only while emailing.
		await transfer.StopTransfer().ConfigureAwait(true);
		if (state.ActionState == ActionState.Emailing) {
			emailCancelTokenSource.Cancel();
		}
	}

	/// <summary>
	/// Save the image.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The eventargs.</param>
	private async void Events_SavePressed(object? sender, EventArgs e)
		=> await HandleSavePressed().ConfigureAwait(true);

	private async Task<bool> HandleSavePressed()
		=> await DoTransfer(ActionState.Saving, ViewerStateType.Exporting, transfer.Save).ConfigureAwait(true);

	/// <summary>
	/// Print the image.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The eventargs.</param>
	private async void Events_PrintPressed(object? sender, EventArgs e)
	{
		if (!PrinterSettingsDialog.Show(this, state, transfer)) {
			return;
		}
		state.SetSettingsPanelState(SettingsPanelState.Off);
		await DoTransfer(ActionState.Printing, ViewerStateType.Exporting, transfer.Print).ConfigureAwait(true);
	}

	/// <summary>
	/// Send the image via email.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The eventargs.</param>
	private async void Events_EmailPressed(object? sender, EventArgs e)
	{
		if (!await HandleUnsavedChanges(UnsavedChangesDialogType.SendEmail).ConfigureAwait(true)) {
			return;
		}

		if (!EmailSettingsDialog.Show(this, state)) {
			return;
		}
		state.SetSettingsPanelState(SettingsPanelState.Off);
		// The token source is reused for every e-mail; after a cancelled send TryReset returns
		// false, so a new one takes its place.
		if (!emailCancelTokenSource.TryReset()) {
			emailCancelTokenSource.Dispose();
			emailCancelTokenSource = new CancellationTokenSource();
		}
		await DoTransfer(ActionState.Emailing, ViewerStateType.Exporting, async () => {
			PipHelper.SendScanData(state.Settings, TransferSourceType.File, "Email");
			return await EmailHelper.Send(state.Settings.SMTP, state.Settings.Temporary, emailCancelTokenSource.Token).ConfigureAwait(true);
		}).ConfigureAwait(true);
	}

	/// <summary>
	/// When there are unsaved changes, ask the user what to do.
	/// </summary>
	/// <param name="dialogType">The reason the user should be bothered with this question.</param>
	/// <returns>true if should continue, false otherwise</returns>
	private async Task<bool> HandleUnsavedChanges(UnsavedChangesDialogType dialogType)
	{
		// SaveAndProceed only continues when the save succeeds, so a failed save also aborts the
		// action that asked. Unknown results are treated as cancel.
		UnsavedChangesDialogResult dialogResult = UnsavedChangesDialog.Show(dialogType, state);
		switch (dialogResult) {
		case UnsavedChangesDialogResult.SaveAndProceed:
			return await HandleSavePressed().ConfigureAwait(true);
		case UnsavedChangesDialogResult.Proceed:
			return true;
		case UnsavedChangesDialogResult.Cancel:
			return false;
		default:
			Log.WriteLine(Log.Level.Debug, $"Unhandled state: {dialogResult}");
			return false;
		}
	}

	/// <summary>
	/// Apply all to transfer related settings and open window.
	/// Do the actual transfer.
	/// </summary>
	private async Task<bool> DoTransfer(ActionState action, ViewerStateType viewerState, Func<Task<CtxResult>> func)
	{
		// StopPressed is cleared before ChangeState so the stop button and overlay, which both
		// read it, are evaluated for the new action and not a stop from an earlier one.
		state.StopPressed = false;
		bool success = false;
		ChangeState(action);
		try {
			// do this process after viewing TransferWindow
			await state.Update.WaitForUpdateWorkerDone().ConfigureAwait(true);
			// open empty window for according viewerState
			await viewer.ChangeState(viewerState).ConfigureAwait(true);
			// For imports the viewer state is applied twice: first to open the window, then again
			// after the temporary settings and task memory are cleared, so the previous scan file
			// is hidden and cannot be used for detection of the new image.
			if (viewerState == ViewerStateType.Importing) {
				// remove scan file
				state.Settings.Temporary = TemporarySettings.Default;
				// to prevent using the old image for detection
				await state.Task.ClearMemory().ConfigureAwait(true);
				// show empty window and hide scan file again
				await viewer.ChangeState(viewerState).ConfigureAwait(true);
			}

			CtxResult result = await func().ConfigureAwait(true);

			success = HandleTransferResult(result);
			return success;
		} finally {
			// A user stop counts as success so the partially transferred image stays in the viewer
			// instead of being cleared; StopPressed is reset here so the next transfer starts with
			// a fresh flag.
			success |= state.StopPressed;// if user stop scanning, still display the viewer
			state.StopPressed = false;
			if (success) {
				await viewer.ChangeState(ViewerStateType.Idle).ConfigureAwait(true);
			} else {
				// remove scan file from memory
				await state.Task.ClearMemory().ConfigureAwait(true);
				// clean empty window
				await viewer.ChangeState(ViewerStateType.Empty).ConfigureAwait(true);
			}
			ChangeState(ActionState.Idle);
		}
	}

	private bool HandleTransferResult(CtxResult result)
	{
		if (result.IsOK()) {
			return true;
		}

		// A stop by the user and this specific warning result are treated like success, so no
		// error dialog is raised and the viewer keeps the data.
		if (result == CtxLogicErrors.CreateCtxResult(CtxLogicErrors.CtxLogicErrorValue.StoppedByUser)
			|| result == CtxResult.Create(61, 2999, CtxErrorCategory.Warning)) {
			return true;
		}

		result.HandleErrorAsync(state.Task, state.GuiContext);
		return false;
	}

	/// <summary>
	/// Handle the detection.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The event arguments.</param>
	private void Update_DetectionNeeded(object? sender, EventArgs e)
	{
		// Detection is only run with loaded data and while idle, so it never runs during a
		// transfer. It blocks on the task result on the calling thread.
		if (state.Data.GetDataSize().IsEmpty || state.ActionState != ActionState.Idle) {
			return;
		}

		CtxResult result = transfer.Detect().Result;
		if (!result.IsOK()) {
			result.HandleErrorAsync(state.Task, state.GuiContext);
		}
	}

	/// <summary>
	/// Releases all resources accessed by this program.
	/// </summary>
	private async Task DoCloseScan()
	{
		// Remove all open rendering tasks
		await state.Task.ClearMemory().ConfigureAwait(true);
		// Clear viewer, display empty image
		await viewer.ChangeState(ViewerStateType.Empty).ConfigureAwait(true);
		state.Settings.Temporary = TemporarySettings.Default;
		state.Update.Reset();
	}

	/// <summary>
	/// Close the current image.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The eventargs.</param>
	private async void Events_CloseImagePressed(object? sender, EventArgs e)
	{
		if (!await HandleUnsavedChanges(UnsavedChangesDialogType.CloseImage).ConfigureAwait(true)) {
			return;
		}
		state.SetSettingsPanelState(SettingsPanelState.Off);
		// Waits for pending updates so they do not act on the image being closed.
		await state.Update.WaitForUpdateWorkerDone().ConfigureAwait(true);
		await DoCloseScan().ConfigureAwait(true);
	}

	/// <summary>
	/// Close the current image and move to the recycle bin.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The eventargs.</param>
	private async void Events_DeleteFilePressed(object? sender, EventArgs e)
	{
		// Skip handling unsaved changes questions, as the file is going to be deleted anyway.
		await state.Update.WaitForUpdateWorkerDone().ConfigureAwait(true);
		// The path must be read before DoCloseScan, which resets the temporary settings holding
		// it.
		string path = state.Settings.Temporary.CurrentFile.Path;
		await DoCloseScan().ConfigureAwait(true);
		FileUtility.RecycleFile(path);
	}

	/// <summary>
	/// Shutdown the Windows computer.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The eventargs.</param>
	private async void Events_ShutDownPressed(object? sender, EventArgs e)
	{
		if (!await HandleUnsavedChanges(UnsavedChangesDialogType.Shutdown).ConfigureAwait(true)) {
			return;
		}
		await ShutdownHelper.ShutdownWindows(state.Scanner).ConfigureAwait(true);
	}

	/// <summary>
	/// Shutdown the program.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The eventargs.</param>
	private async void Events_CloseProgramPressed(object? sender, EventArgs e)
	{
		if (!await HandleUnsavedChanges(UnsavedChangesDialogType.CloseProgram).ConfigureAwait(true)) {
			return;
		}
		await ShutdownHelper.CloseProgram(state.Scanner).ConfigureAwait(true);
	}

	/// <summary>
	/// Sleep the Windows computer.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The eventargs.</param>
	private async void Events_SleepPressed(object? sender, EventArgs e)
	{
		if (!await HandleUnsavedChanges(UnsavedChangesDialogType.Sleep).ConfigureAwait(true)) {
			return;
		}
		await ShutdownHelper.SuspendWindows(state.Scanner).ConfigureAwait(true);
	}

	/// <summary>
	/// Stop the current scan or transfer.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The eventargs.</param>
	private async void StopButton_Click(object sender, RoutedEventArgs e)
		=> await HandleStopScanning().ConfigureAwait(true);

	/// <summary>
	/// Handle the keydown.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The event arguments.</param>
	private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
	{
		switch (e.Key) {
		case Key.F2:
			// F2 and F4 only act when the matching button is visible and enabled, so shortcuts
			// obey the same rules as mouse clicks.
			if (RightPanel.ScanButton.Visibility == Visibility.Visible && RightPanel.ScanButton.IsEnabled) {
				RightPanel.ScanButtonClick(this, new RoutedEventArgs());
			}
			break;
		case Key.F4:
			if (StopButton.Visibility == Visibility.Visible && StopButton.IsEnabled) {
				StopButton_Click(this, new RoutedEventArgs());
			}
			break;
		}
	}
}
