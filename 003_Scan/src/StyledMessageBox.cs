using System.Linq;
using System.Windows;
using Scan.ExtensionMethods;
using Scan.Windows;

namespace Scan;

/// <summary>
/// The program's MessageBox: the same call shape, shown in the program's own style by
/// StyledMessageBoxDialog.
/// </summary>
public static class StyledMessageBox
{
    /// <summary>
    /// Returns the button the user chose; the header close counts as the dismissing choice of the
    /// buttons shown.
    /// </summary>
    public static MessageBoxResult Show(string messageBoxText, string caption,
        MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.None)
    {
        var dialog = new StyledMessageBoxDialog(messageBoxText, caption, button, icon, MessageBoxResult.None, MessageBoxOptions.None);
        return Show(dialog);
    }

    /// <summary>
    /// Shows a prepared dialog, owned by the window the user works in.
    /// </summary>
    internal static MessageBoxResult Show(StyledMessageBoxDialog dialog)
    {
        dialog.Owner = ActiveWindow();
        dialog.ShowDialogWithDisabledMainWindow();
        return dialog.Result;
    }

    /// <summary>
    /// The active window, else the main window once it is shown; null before any window is shown,
    /// because only a shown window can be an owner.
    /// </summary>
    private static Window? ActiveWindow()
    {
        var windows = Application.Current.Windows.OfType<Window>().ToList();
        return windows.FirstOrDefault(x => x.IsActive)
               ?? windows.FirstOrDefault(x => x == Application.Current.MainWindow && x.IsLoaded);
    }
}
