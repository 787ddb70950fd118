using System.Windows;
using Scan.ExtensionMethods;
using TELSALIA.Logic.IO.FileSystem;
using TELSALIA.Logic.OS;

namespace Scan.Windows;
/// <summary>
/// Warns before a scan or a package is written to a drive that may be too full for it.
/// </summary>
public static class LowDiskSpaceDialog
{
  private const long BytesPerMb = 1024 * 1024;

  /// <summary>
  /// Scans and packages of raw scans are large, so less than 1 GB free counts as low.
  /// </summary>
  private const long MinimumFreeSpace = 1024 * BytesPerMb;

  /// <summary>
  /// True when there is enough space or the user chose to continue anyway. A drive whose free
  /// space cannot be read reports 0 and is warned about too.
  /// </summary>
  public static bool ShowIfNeeded(Window owner, string directory)
  {
    long freeSpace = FileUtility.FreeSpace(directory);
    if(freeSpace >= MinimumFreeSpace)
    {
      return true;
    }

    string text = string.Format(Culture.UICulture, Properties.Resources.LowDiskSpaceDialog_Text, freeSpace / BytesPerMb, directory);
    var dialog = new StyledMessageBoxDialog(text, Properties.Resources.LowDiskSpaceDialog_Title,
                                            MessageBoxButton.OKCancel, MessageBoxImage.Warning,
                                            MessageBoxResult.Cancel, MessageBoxOptions.None)
    {
      Owner = owner
    };
    dialog.SetDefaultButton(MessageBoxResult.Cancel);
    dialog.ShowDialogWithDisabledMainWindow();
    return dialog.Result == MessageBoxResult.OK;
  }
}
