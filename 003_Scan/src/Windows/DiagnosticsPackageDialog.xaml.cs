/*
 * Runs a modal dialog that captures a raw scan and packs it into a diagnostics archive in the
 * default service package directory. The create handler runs a fixed sequence: it clears the raw
 * scan folder, moves the table left and scans. Unless the run was cancelled, it then starts moving
 * the table back to neutral while zipping, clears the folder again and waits for the move. Each
 * step sets dialogState and calls Update, which rebuilds the text and buttons from that field
 * together with cancel, createSuccess and filename.
 */
using Ctx.Errors;

using CtxLog;

using TELSALIA.Logic.IO.FileSystem;

using Scan.ExtensionMethods;
using Scan.DataTypes.Enums;
using Scan.Helpers;
using Scan.Properties;
using Scan.State;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;

namespace Scan.Windows;
/// <summary>
///   Interaction logic for DiagnosticsPackageDialog.xaml
/// </summary>
public partial class DiagnosticsPackageDialog : Window, IDisposable
{
  private enum DialogState
  {
    Initial,
    CreatingPackage_Scanning,
    CreatingPackage_MoveToNeutral,
    CreatingPackage_Zipping,
    Done
  }

  #region Private Member Variables

  private readonly SharedState state;
  private readonly TransferHandler transferHandler;
  private DialogState dialogState;

  /// <summary>
  /// Starts true so that reaching Done without a failed step shows the success text; it is
  /// overwritten by the scan result and then by the zip result.
  /// </summary>
  private bool createSuccess = true;
  /// <summary>
  /// Set by the Cancel button. After the scan it makes the handler skip the move, zip and cleanup,
  /// and Update uses it to pick the cancelled text.
  /// </summary>
  private bool cancel;
  /// <summary>
  /// Name of the archive last written by Zip, appended to the done text.
  /// </summary>
  private string filename = "";

  #endregion

  #region Constructors	

  private DiagnosticsPackageDialog(SharedState state, TransferHandler transferHandler)
  {
    this.state = state;
    this.transferHandler = transferHandler;

    InitializeComponent();
  }

  /// <summary>
  /// Standard Dispose method.
  /// </summary> 	
  public void Dispose()
  {
    // Holds no resources; only suppresses finalization.
    GC.SuppressFinalize(this);
  }

  #endregion

  #region Public Methods	

  public static bool Show(Window owner, SharedState state, TransferHandler transferHandler)
  {
    // Stops before the dialog is created when the low disk space check for the package directory
    // returns false.
    if(!LowDiskSpaceDialog.ShowIfNeeded(owner, ServicePackageHelper.GetDefaultDirectory()))
    {
      return false;
    }

    var dialog = new DiagnosticsPackageDialog(state, transferHandler)
    {
      Owner = owner
    };

    bool? result = dialog.ShowDialogWithDisabledMainWindow();
    // A null dialog result counts as false.
    return result.GetValueOrDefault(false);
  }

  #endregion

  #region Private Methods	

  private void Window_Loaded(object sender, RoutedEventArgs e)
  {
    Owner.Center(this);
    Update();
  }

  private void SetInfoText(string text, bool initial)
  {
    if(initial)
    {
      // Save initial height of the textbox
      InfoTextBox.Height = double.NaN;
      InfoTextBox.Text = text;

      // Pins the height to the size measured for the initial text, so the centred status texts
      // that follow keep the same box size.
      InfoTextBox.Height = InfoTextBox.ActualHeight;
      InfoTextBox.HorizontalContentAlignment = HorizontalAlignment.Left;
      InfoTextBox.VerticalContentAlignment = VerticalAlignment.Top;

      return;
    }

    InfoTextBox.Text = text;
    InfoTextBox.HorizontalContentAlignment = HorizontalAlignment.Center;
    InfoTextBox.VerticalContentAlignment = VerticalAlignment.Center;
  }

  private void Update(bool logState = true)
  {
    if(logState)
    {
      Log.WriteLine(Log.Level.Information, $"dialogState: {dialogState}");
    }

    // All three buttons are collapsed first, so each case only shows the ones it uses.
    SetButtonState(CreatePackageButton, ButtonState.Collapsed);
    SetButtonState(CancelButton, ButtonState.Collapsed);
    SetButtonState(CloseButton, ButtonState.Collapsed);

    switch(dialogState)
    {
      case DialogState.Initial:
        // Make sure the textbox has the same size next time you click Diagnose
        SetInfoText(Properties.Resources.DiagnosticsPackageDialog_InitialText, true);

        SetButtonState(CreatePackageButton, ButtonState.Primary);
        SetButtonState(CloseButton, ButtonState.Secondary);

        break;
      case DialogState.CreatingPackage_Scanning:
        SetInfoText(Properties.Resources.DiagnosticsPackageDialog_CreatingPackageText, false);
        // Once Cancel has been pressed, the button stays visible but disabled, so it cannot send a
        // second cancel request.
        SetButtonState(CancelButton, cancel ? ButtonState.Disabled : ButtonState.Secondary);
        break;
      case DialogState.CreatingPackage_MoveToNeutral:
      case DialogState.CreatingPackage_Zipping:
        SetInfoText(Properties.Resources.DiagnosticsPackageDialog_CreatingPackageText, false);
        // After scanning, the run can no longer be cancelled from the dialog.
        SetButtonState(CancelButton, ButtonState.Disabled);
        break;
      case DialogState.Done:
        // Cancellation takes precedence over failure, which takes precedence over success.
        if(cancel)
        {
          SetInfoText(Properties.Resources.DiagnosticsPackageDialog_CancelledText, false);
        }
        else if(!createSuccess)
        {
          SetInfoText(Properties.Resources.DiagnosticsPackageDialog_FailedText, false);
        }
        else
        {
          SetInfoText(Properties.Resources.DiagnosticsPackageDialog_DoneText + Environment.NewLine + Environment.NewLine + filename, false);
        }

        SetButtonState(CloseButton, ButtonState.Primary);
        break;
      default:
        Log.WriteLine(Log.Level.Error, $"Unknown state: {dialogState}");
        SetInfoText($"{dialogState}", false);
        break;
    }
  }

  private static void SetButtonState(Button button, ButtonState buttonState)
  {
    button.SetButtonState(buttonState);
  }

  private async void CreatePackageButton_Click(object sender, RoutedEventArgs e)
  {
    cancel = false;

    // Removes leftover raw scan data before a new scan.
    Cleanup();

    createSuccess = await Scan().ConfigureAwait(true);
    if(!cancel)
    {
      // Started without awaiting so the table moves back while the archive is built; it is awaited
      // only after the second cleanup.
      Task moveToNeutral = MoveToNeutralPositionAsync();

      if(createSuccess)
      {
        // A failed scan skips zipping and leaves createSuccess false.
        createSuccess = await Zip().ConfigureAwait(true);
      }

      // Raw scan data is removed after zipping or after a failed scan. On cancel this cleanup is
      // skipped, and the folder is cleared by the next run's first cleanup instead.
      Cleanup();
      
      await moveToNeutral.ConfigureAwait(true);
    }

    dialogState = DialogState.Done;
    Update();
  }

  private static void Cleanup()
  {
    FileUtility.RemoveFolder(PathHelper.RawScanPath(), true);
  }

  private async Task<bool> Scan()
  {
    dialogState = DialogState.CreatingPackage_Scanning;
    Update();

    var swScan = Stopwatch.StartNew();

    // The table is moved to its left position before the raw scan starts.
    await state.Scanner.MoveTable(TableMoveType.ToLeft, 0).ConfigureAwait(true);
    CtxResult result = await transferHandler.ScanRaw().ConfigureAwait(true);

    Log.WriteLine(Log.Level.Information, $"result: {result}, time: {swScan.Elapsed.TotalSeconds} s");

    // An error after Cancel is not reported and returns true; the caller then sees cancel set and
    // skips the remaining steps.
    if(result.IsError && !cancel)
    {
      result.HandleError(state.Task, state.GuiContext);
      return false;
    }

    return true;
  }

  private async Task<bool> Zip()
  {
    dialogState = DialogState.CreatingPackage_Zipping;
    Update();

    var swZip = Stopwatch.StartNew();

    filename = ServicePackageHelper.GetDefaultRawScanFileName();
    bool zipSuccess = await ServicePackageHelper.ExportRawScan(Path.Combine(ServicePackageHelper.GetDefaultDirectory(), filename), state.Settings.RD.Enabled).ConfigureAwait(true);
    Log.WriteLine(Log.Level.Information, $"result: {zipSuccess}, time: {swZip.Elapsed.TotalSeconds} s");

    return zipSuccess;
  }

  private async Task MoveToNeutralPositionAsync()
  {
    // This state is set before the first await, so Zip, called right after, replaces it with
    // Zipping; both states show the same text and a disabled Cancel button.
    dialogState = DialogState.CreatingPackage_MoveToNeutral;
    Update();

    TableMoveType moveType = state.Settings.System.NeutralTablePosition.ToTableMoveType();

    await state.Scanner.MoveTable(moveType, 0).ConfigureAwait(true);
  }

  private async void CancelButton_Click(object sender, RoutedEventArgs e)
  {
    cancel = true;
    // Update runs before awaiting the task cancellation so the Cancel button is disabled
    // immediately.
    Update();

    await state.Task.Cancel().ConfigureAwait(true);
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
