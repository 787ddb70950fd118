using System.Windows;
using Scan.DataTypes.Enums;
using Scan.State;

namespace Scan.Windows;
/// <summary>
/// Asks what to do with unsaved changes before an action that would lose them.
/// </summary>
public static class UnsavedChangesDialog
{
  /// <summary>
  /// Asks only when there is an image whose settings differ from what was last exported; otherwise
  /// the action proceeds at once. The header close counts as Cancel.
  /// </summary>
  public static UnsavedChangesDialogResult Show(UnsavedChangesDialogType dialogType, SharedState state)
  {
    if(!state.Data.HasData() || !state.Settings.HasUnexportedSettings(state.Data.Has16BitInput()))
    {
      return UnsavedChangesDialogResult.Proceed;
    }

    var dialog = new StyledMessageBoxDialog(GetText(dialogType), Properties.Resources.UnsavedChangesDialog_Title,
                                            MessageBoxButton.YesNoCancel, MessageBoxImage.Question,
                                            MessageBoxResult.Yes, MessageBoxOptions.None);
    dialog.YesButton.Content = Properties.Resources.UnsavedChangesDialog_SaveAndProceedButton;
    dialog.NoButton.Content = Properties.Resources.UnsavedChangesDialog_ProceedButton;

    switch(StyledMessageBox.Show(dialog))
    {
      case MessageBoxResult.Yes:
        return UnsavedChangesDialogResult.SaveAndProceed;
      case MessageBoxResult.No:
        return UnsavedChangesDialogResult.Proceed;
      default:
        return UnsavedChangesDialogResult.Cancel;
    }
  }

  private static string GetText(UnsavedChangesDialogType dialogType)
  {
    switch(dialogType)
    {
      case UnsavedChangesDialogType.Scan:
        return Properties.Resources.UnsavedChangesDialog_ScanText;
      case UnsavedChangesDialogType.OpenFile:
        return Properties.Resources.UnsavedChangesDialog_OpenFileText;
      case UnsavedChangesDialogType.SendEmail:
        return Properties.Resources.UnsavedChangesDialog_SendEmailText;
      case UnsavedChangesDialogType.CloseImage:
        return Properties.Resources.UnsavedChangesDialog_CloseImageText;
      case UnsavedChangesDialogType.Sleep:
        return Properties.Resources.UnsavedChangesDialog_SleepText;
      case UnsavedChangesDialogType.Shutdown:
        return Properties.Resources.UnsavedChangesDialog_ShutdownText;
      default:
        return Properties.Resources.UnsavedChangesDialog_CloseProgramText;
    }
  }
}
