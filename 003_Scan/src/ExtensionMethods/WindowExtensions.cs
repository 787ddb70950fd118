using System.Windows;

namespace Scan.ExtensionMethods;

public static class WindowExtensions
{
    /// <summary>
    /// Shows the dialog modally while the main window is disabled, so the main window looks
    /// inactive behind it; the main window's enabling is restored afterwards. A dialog shown before
    /// the main window exists, or the main window itself, disables nothing.
    /// </summary>
    public static bool? ShowDialogWithDisabledMainWindow(this Window dialog)
    {
        var mainWindow = Application.Current?.MainWindow;
        if (mainWindow == null || mainWindow == dialog)
            return dialog.ShowDialog();

        var wasEnabled = mainWindow.IsEnabled;
        mainWindow.IsEnabled = false;
        try
        {
            return dialog.ShowDialog();
        }
        finally
        {
            mainWindow.IsEnabled = wasEnabled;
        }
    }

    /// <summary>
    /// Centres the dialog over the owner; without an owner, or with a maximized or minimized one,
    /// over the screen's work area.
    /// </summary>
    public static void Center(this Window? owner, Window dialog)
    {
        var area = owner == null || owner.WindowState != WindowState.Normal
            ? SystemParameters.WorkArea
            : new Rect(owner.Left, owner.Top, owner.ActualWidth, owner.ActualHeight);

        dialog.Left = area.Left + (area.Width - dialog.ActualWidth) / 2;
        dialog.Top = area.Top + (area.Height - dialog.ActualHeight) / 2;
    }
}
