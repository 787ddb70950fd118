/*
 * Guides the user through building a support package in steps. The table moves to the middle, the
 * user loads a calibration plate, and the native calibrate library writes service files into a
 * temporary folder. The package is then exported to the default service package directory while
 * the bridge and table return to neutral. A DialogState field drives the flow: each handler sets
 * it and calls Update, which rebuilds the text and buttons from it. The cancel flag, one
 * CancellationTokenSource and NativeMethods.Cancel let Cancel stop a table move, a demo delay or
 * file generation. Demo scanners replace hardware work with five-second delays.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

using Ctx.Errors;

using CtxLog;

using TELSALIA.Logic.IO.FileSystem;

using Scan.DataTypes.Enums;
using Scan.ExtensionMethods;
using Scan.Helpers;
using Scan.PInvoke.CalibrateLoader;
using Scan.PropertyInterface;
using Scan.State;

namespace Scan.Windows
{
	public partial class SupportPackageDialog : Window, IDisposable
	{
		private enum DialogState
		{
			Initial,
			MovingTable,
			LoadCalibrationPlate,
			CreatingPackage_Scanning,
			CreatingPackage_MoveToNeutral,
			CreatingPackage_Zipping,
			Done
		}

		/// <summary>
		/// A field rather than a local because it is passed by ref to the native call.
		/// </summary>
		private ART_CALIBRATE_API_GENERATE_SERVICE_FILES_SETUP apiSetup = ART_CALIBRATE_API_GENERATE_SERVICE_FILES_SETUP.Default;

		private readonly bool         isRD;
		private readonly CancellationTokenSource moveTableCancellationTokenSource = new CancellationTokenSource();
		private readonly SharedState  state;

		private DialogState dialogState;
		private bool        cancel;

		/// <summary>
		/// Both start true, so only a step that reports failure clears them;
		/// CreatePackageButton_Click sets createSuccess to false until the export reports back.
		/// </summary>
		private bool moveSuccess   = true;
		private bool createSuccess = true;

		private string filename = "";

		private SupportPackageDialog(SharedState state, bool isRD)
		{
			this.state = state;
			this.isRD  = isRD;
			InitializeComponent();
			if (this.InDesignMode())
			{
				return;
			}

			CalibrationPlatePositionImage.SetOemImage("Calibration-illustration_ctx.png", "Calibration-illustration_clt.png");
		}

		/// <summary>
		/// The token source is shared by every move and demo delay of this dialog.
		/// </summary>
		public void Dispose()
		{
			moveTableCancellationTokenSource.Dispose();
			GC.SuppressFinalize(this);
		}
		public static bool Show(Window owner, SharedState state, bool isRD)
		{
			// If the low disk space check returns false, the dialog is not shown and Show returns
			// false.
			if (!LowDiskSpaceDialog.ShowIfNeeded(owner, ServicePackageHelper.GetDefaultDirectory()))
			{
				return false;
			}
			var dialog = new SupportPackageDialog(state, isRD)
			{
				Owner = owner
			};
			return dialog.ShowDialogWithDisabledMainWindow().GetValueOrDefault(false);
		}

		#region Event handling

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			Owner.Center(this);
			Update(true);
		}

		private void Update(bool logState = true)
		{
			if (logState)
			{
				Log.WriteLine(Log.Level.Debug, $"dialogState: {dialogState}");
			}

			// Everything is hidden first, so each state below only turns on what it needs.
			CalibrationPlatePositionImage.Visibility = Visibility.Collapsed;

			MoveTableButton.SetButtonState(ButtonState.Collapsed);
			CreatePackageButton.SetButtonState(ButtonState.Collapsed);
			CancelButton.SetButtonState(ButtonState.Collapsed);
			CloseButton.SetButtonState(ButtonState.Collapsed);

			// Fallback text; each known state overwrites it, so only the default case leaves the
			// state name on screen.
			InfoTextBox.Text = $"{dialogState}";

			switch (dialogState)
			{
				case DialogState.Initial:
					InfoTextBox.Text = Properties.Resources.SupportPackageDialog_InitialText;

					MoveTableButton.SetButtonState(ButtonState.Primary);
					CloseButton.SetButtonState(ButtonState.Secondary);
					break;
				case DialogState.MovingTable:
					InfoTextBox.Text = Properties.Resources.CalibrateDialog_MovingTableText;

					// Once Cancel has been pressed the button stays visible but disabled, so a
					// second press cannot repeat the cancellation.
					CancelButton.SetButtonState(cancel ? ButtonState.Disabled : ButtonState.Secondary);
					break;
				case DialogState.LoadCalibrationPlate:
					InfoTextBox.Text = Properties.Resources.CalibrateDialog_LoadPaperText;

					CalibrationPlatePositionImage.Visibility = Visibility.Visible;

					CreatePackageButton.SetButtonState(ButtonState.Primary);
					CloseButton.SetButtonState(ButtonState.Secondary);
					break;
				case DialogState.CreatingPackage_Scanning:
					InfoTextBox.Text = Properties.Resources.SupportPackageDialog_CreatingPackageText;

					CancelButton.SetButtonState(cancel ? ButtonState.Disabled : ButtonState.Secondary);
					break;
				case DialogState.CreatingPackage_MoveToNeutral:
				case DialogState.CreatingPackage_Zipping:
					InfoTextBox.Text = Properties.Resources.SupportPackageDialog_CreatingPackageText;

					// Cancel is only offered while moving the table or scanning; these steps
					// cannot be cancelled from the dialog.
					CancelButton.SetButtonState(ButtonState.Disabled);
					break;
				case DialogState.Done:
					// The checks run in priority order: a cancel wins over a failed move, which
					// wins over a failed export, and only full success shows the saved file name.
					if (cancel)
					{
						InfoTextBox.Text = Properties.Resources.SupportPackageDialog_CancelledText;
					}
					else if (!moveSuccess)
					{
						CtxResult ctxResult = CtxLogicErrors.CreateCtxResult(CtxLogicErrors.CtxLogicErrorValue.AuctionMechanicalFailed);

						InfoTextBox.Text = ctxResult.FormatText(Properties.Resources.SupportPackageDialog_LoadPaperFailedText);
					}
					else if (!createSuccess)
					{
						InfoTextBox.Text = Properties.Resources.SupportPackageDialog_FailedText;
					}
					else
					{
						InfoTextBox.Text = $"{Properties.Resources.SupportPackageDialog_DoneText}{Environment.NewLine}{Environment.NewLine}{filename}";
					}

					CloseButton.SetButtonState(ButtonState.Primary);
					break;
				default:
					Log.WriteLine(Log.Level.Error, $"Unknown state: {dialogState}");
					break;
			}
		}

		private static async Task<bool> DemoScannerDelay(TimeSpan timeSpan, CancellationToken cancelToken)
		{
			try
			{
				await Task.Delay(timeSpan, cancelToken).ConfigureAwait(true);
			}
			catch (TaskCanceledException)
			{
				// Cancellation becomes false rather than an exception, so callers treat it as an
				// unsuccessful move.
				return false;
			}

			return true;
		}

		private async Task<bool> MoveTableTo(ScannerInterface scanner, TableMoveType toPosition)
		{
			try
			{
				if (scanner.IsDemoScanner)
				{
					return await DemoScannerDelay(TimeSpan.FromSeconds(5), moveTableCancellationTokenSource.Token).ConfigureAwait(true);
				}

				return await scanner.MoveTable(toPosition, 0, moveTableCancellationTokenSource.Token).ConfigureAwait(true);
			}
			finally
			{
				// Runs even if the move threw; after a cancellation the table is sent a
				// TableMoveType.None move.
				if (moveTableCancellationTokenSource.Token.IsCancellationRequested)
				{
					await state.Scanner.MoveTable(TableMoveType.None).ConfigureAwait(true);
				}
			}
		}

		private async void MoveTableButton_Click(object sender, RoutedEventArgs e)
		{
			if (state is null)
			{
				return;
			}

			moveSuccess = true;
			dialogState = DialogState.MovingTable;

			Update();

			moveSuccess = await MoveTableTo(state.Scanner, TableMoveType.ToMiddle).ConfigureAwait(true);

			// Example: a cancelled move returns false and has also set cancel, so either way the
			// flow goes to Done, where the cancel text is shown.
			dialogState = moveSuccess && !cancel
				              ? DialogState.LoadCalibrationPlate
				              : DialogState.Done;

			Update();
		}

		private async void CreatePackageButton_Click(object sender, RoutedEventArgs e)
		{
			// cancel is cleared for this run, and createSuccess starts false so that Done reports
			// failure unless ExportPackage returns true.
			cancel = false;

			createSuccess = false;

			string outputPath = PathHelper.TemporarySupportFiles();

			// Emptied first so that files from an earlier run do not remain beside this run's
			// output.
			FileUtility.CleanFolder(outputPath);

			await Scan(outputPath).ConfigureAwait(true);

			if (!cancel)
			{
				// The move is started but not awaited. MoveToNeutralPositionAsync sets its state
				// and calls Update before its first await. ExportPackage then runs alongside it
				// and sets Zipping, so the screen shows the zipping step while the table moves.
				Task moveToNeutral = MoveToNeutralPositionAsync();

				createSuccess = await ExportPackage().ConfigureAwait(true);

				// The folder is removed only after the export has finished; the move is awaited
				// last, so Done is not shown while the table is still moving.
				FileUtility.RemoveFolder(outputPath, true);

				await moveToNeutral.ConfigureAwait(true);
			}

			dialogState = DialogState.Done;

			Update();
		}

		private async Task Scan(string outputPath)
		{
			dialogState = DialogState.CreatingPackage_Scanning;

			Update();

			if (state.Scanner.IsDemoScanner)
			{
				if (!cancel)
				{
					await DemoScannerDelay(TimeSpan.FromSeconds(5), moveTableCancellationTokenSource.Token).ConfigureAwait(true);
				}
			}
			else
			{
				if (!cancel)
				{
					await CreateScannerFiles(outputPath).ConfigureAwait(true);
				}

				// The scanner is reopened even when cancel skipped file generation.
				await state.Scanner.ReopenScanner(this, state).ConfigureAwait(true);
			}
		}

		private async Task CreateScannerFiles(string outputPath)
		{
			Log.WriteLine(Log.Level.Debug, $"outputPath: {outputPath}");

			var stopwatch = Stopwatch.StartNew();

			apiSetup         = ART_CALIBRATE_API_GENERATE_SERVICE_FILES_SETUP.Default;
			apiSetup.iniPath = "";
			apiSetup.logPath = outputPath;
			apiSetup.scanner = state.Scanner.CurrentScannerHandle;

			// The blocking native call runs on the thread pool so the window stays responsive; its
			// result is only logged and does not affect createSuccess.
			int result = await Task.Run(() => NativeMethods.GenerateServiceFiles(ref apiSetup)).ConfigureAwait(true);

			Log.WriteLine(Log.Level.Debug, $"result: {result}, time: {stopwatch.Elapsed.TotalSeconds} s");
		}

		private async Task MoveToNeutralPositionAsync()
		{
			dialogState = DialogState.CreatingPackage_MoveToNeutral;

			Update();

			var neutral = state.Settings.System.NeutralTablePosition.ToTableMoveType();

			// Awaited in turn: the bridge move completes before the table is sent to the neutral
			// position taken from settings.
			await state.Scanner.MoveBridge(BridgeMoveType.ToPosition, 0, 2, 0).ConfigureAwait(true);
			await state.Scanner.MoveTable(neutral).ConfigureAwait(true);
		}

		private async Task<bool> ExportPackage()
		{
			dialogState = DialogState.CreatingPackage_Zipping;

			Update();

			var stopwatch = Stopwatch.StartNew();

			// Stored in the field so the Done text can show it.
			filename = ServicePackageHelper.GetDefaultFileName();

			var path = Path.Combine(ServicePackageHelper.GetDefaultDirectory(), filename);

			var result = await ServicePackageHelper.Export(state.Task, path, isRD).ConfigureAwait(true);

			Log.WriteLine(Log.Level.Debug, $"result: {result}, time: {stopwatch.Elapsed.TotalSeconds} s");

			return result;
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			// The flag is set and Update is called before cancelling, so the Cancel button turns
			// disabled at once. The token stops table moves and demo delays, and
			// NativeMethods.Cancel is called for service file generation.
			cancel = true;

			Update();

			moveTableCancellationTokenSource.Cancel();
			
			NativeMethods.Cancel();
		}

		private void HeaderPanel_CloseClick(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void CloseButton_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		#endregion
	}
}
