using Ctx.Errors;
using CtxLog;
using Scan.DataTypes.Enums;
using Scan.ExtensionMethods;
using Scan.Helpers;
using Scan.PInvoke.CalibrateLoader;
using Scan.State;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using TELSALIA.Logic.TaskWrapper.Scanner;

namespace Scan.Windows;
/// <summary>
/// Calibrates the scanner for the current illumination: the table moves to the middle, the user
/// loads the calibration sheet, the calibration library calibrates, and the table returns to its
/// neutral position.
/// </summary>
public partial class CalibrateDialog : Window, IDisposable
{
  /// <summary>
  /// Steps in the order the buttons walk them; Update draws the text and buttons from the
  /// current one.
  /// </summary>
  private enum DialogState
  {
    Initial,
    MovingTable,
    LoadCalibrationPlate,
    Calibrating,
    MoveToNeutral,
    Done
  }

  private readonly SharedState state;
  private readonly LightCycleType cycleMode;
  /// <summary>
  /// Serves the table move and Cancel; once cancelled it stays cancelled for the life of the
  /// dialog.
  /// </summary>
  private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
  private DialogState dialogState;
  private bool cancel;

  private CalibrateDialog(SharedState state, LightCycleType cycleMode)
  {
    this.state = state;
    this.cycleMode = cycleMode;

    InitializeComponent();
    HeaderPanel.Title = Properties.Resources.CalibrateDialog_Title;
    CalibrationPlatePositionImage.SetOemImage("Calibration-illustration_ctx.png", "Calibration-illustration_clt.png");
  }

  public void Dispose()
  {
    cancellationTokenSource.Dispose();
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// True when the scanner is calibrated for the current illumination, at once or after the
  /// dialog calibrated it; false when the engine cannot tell or the user did not calibrate. The
  /// demo scanner needs no calibration.
  /// </summary>
  public static async Task<bool> ShowIfNeeded(Window owner, SharedState state)
  {
    if(state.Scanner.IsDemoScanner)
    {
      return true;
    }

    LightCycleType cycleMode = state.Settings.Current.Task.Scan.Illumination.Mode.ToTask();
    var (result, calibrated) = await state.Task.IsCalibrated(cycleMode).ConfigureAwait(true);
    if(!result.IsOK())
    {
      result.HandleError(state.Task, state.GuiContext);
      return false;
    }

    Log.WriteLine(Log.Level.Information, $"cycleMode: {cycleMode}, calibrated: {calibrated}");
    if(calibrated)
    {
      return true;
    }

    using var dialog = new CalibrateDialog(state, cycleMode)
    {
      Owner = owner
    };
    bool? dialogResult = dialog.ShowDialogWithDisabledMainWindow();
    return dialogResult.GetValueOrDefault(false);
  }

  private void Window_Loaded(object sender, RoutedEventArgs e)
  {
    Owner.Center(this);
    Update();
  }

  /// <summary>
  /// Collapses every button and then shows those of the current step.
  /// </summary>
  private void Update()
  {
    Log.WriteLine(Log.Level.Debug, $"dialogState: {dialogState}");

    CalibrationPlatePositionImage.Visibility = dialogState == DialogState.LoadCalibrationPlate
                                                 ? Visibility.Visible
                                                 : Visibility.Collapsed;
    // The header close is only offered where the Close button is.
    HeaderPanel.IsEnabled = dialogState is DialogState.Initial or DialogState.LoadCalibrationPlate or DialogState.Done;

    StartButton.SetButtonState(ButtonState.Collapsed);
    CalibrateButton.SetButtonState(ButtonState.Collapsed);
    CancelButton.SetButtonState(ButtonState.Collapsed);
    CloseButton.SetButtonState(ButtonState.Collapsed);

    switch(dialogState)
    {
      case DialogState.Initial:
        InfoTextBlock.Text = Properties.Resources.CalibrateDialog_InitialText;
        StartButton.SetButtonState(ButtonState.Primary);
        CloseButton.SetButtonState(ButtonState.Secondary);
        break;
      case DialogState.MovingTable:
        InfoTextBlock.Text = Properties.Resources.CalibrateDialog_MovingTableText;
        CancelButton.SetButtonState(cancel ? ButtonState.Disabled : ButtonState.Secondary);
        break;
      case DialogState.LoadCalibrationPlate:
        InfoTextBlock.Text = Properties.Resources.CalibrateDialog_LoadPaperText;
        CalibrateButton.SetButtonState(ButtonState.Primary);
        CloseButton.SetButtonState(ButtonState.Secondary);
        break;
      case DialogState.Calibrating:
        InfoTextBlock.Text = Properties.Resources.CalibrateDialog_CalibratingText;
        CancelButton.SetButtonState(cancel ? ButtonState.Disabled : ButtonState.Secondary);
        break;
      case DialogState.MoveToNeutral:
        InfoTextBlock.Text = Properties.Resources.CalibrateDialog_MovingTableText;
        CancelButton.SetButtonState(ButtonState.Disabled);
        break;
      case DialogState.Done:
        InfoTextBlock.Text = cancel
                               ? Properties.Resources.CalibrateDialog_CancelledText
                               : Properties.Resources.CalibrateDialog_FailedText;
        CloseButton.SetButtonState(ButtonState.Primary);
        break;
      default:
        Log.WriteLine(Log.Level.Error, $"Unknown state: {dialogState}");
        break;
    }
  }

  private async void StartButton_Click(object sender, RoutedEventArgs e)
  {
    dialogState = DialogState.MovingTable;
    Update();

    // A move can report success after Cancel was pressed, so the flag is checked as well.
    bool moved = await state.Scanner.MoveTable(TableMoveType.ToMiddle, 0, cancellationTokenSource.Token).ConfigureAwait(true);

    dialogState = moved && !cancel ? DialogState.LoadCalibrationPlate : DialogState.Done;
    Update();
  }

  private async void CalibrateButton_Click(object sender, RoutedEventArgs e)
  {
    dialogState = DialogState.Calibrating;
    Update();

    var setup = ART_CALIBRATE_API_CALIBRATE_SETUP.Default;
    setup.logPath = PathHelper.ServicePath();
    setup.scanner = state.Scanner.CurrentScannerHandle;
    setup.cycleMode = (int)cycleMode;

    LampLeverPosition lever = await state.Scanner.GetLampLeverPosition().ConfigureAwait(true);
    PipHelper.SendCalibrationData(state.Settings.System, ApiMode.Calibrate, lever);

    // The native call blocks, so it runs on the thread pool.
    int result = await Task.Run(() => NativeMethods.Calibrate(ref setup)).ConfigureAwait(true);
    Log.WriteLine(Log.Level.Information, $"Calibrate {cycleMode}: {result}, cancel: {cancel}");

    // The calibration may have used the scanner handle, so the scanner is reopened first.
    await state.Scanner.ReopenScanner(this, state).ConfigureAwait(true);

    dialogState = DialogState.MoveToNeutral;
    Update();
    await state.Scanner.MoveTable(state.Settings.System.NeutralTablePosition.ToTableMoveType()).ConfigureAwait(true);

    if(result == 0 && !cancel)
    {
      DialogResult = true;
      return;
    }

    dialogState = DialogState.Done;
    Update();
  }

  /// <summary>
  /// Stops the table move and the native calibration; the step then ends in Done.
  /// </summary>
  private void CancelButton_Click(object sender, RoutedEventArgs e)
  {
    cancel = true;
    Update();

    cancellationTokenSource.Cancel();
    NativeMethods.Cancel();
  }

  private void CloseButton_Click(object sender, RoutedEventArgs e)
  {
    DialogResult = false;
  }

  private void HeaderPanel_CloseClick(object sender, RoutedEventArgs e)
  {
    DialogResult = false;
  }
}
