/*
 * Warns when the primary display's settings match neither the accepted nor the recommended
 * settings, and stores the outcome in the system settings. ShowIfNeeded compares the settings and
 * decides whether to open the modal dialog. Show reports whether the don't-show-again box was
 * ticked, whichever control closed the window.
 */
using Scan.DataTypes;
using Scan.ExtensionMethods;
using Scan.Helpers;
using Scan.Settings;
using System.Windows;

namespace Scan.Windows;
/// <summary>
/// Interaction logic for DisplaySettingsWarningDialog.xaml
/// </summary>
public partial class DisplaySettingsWarningDialog : Window
{
  private DisplaySettingsWarningDialog()
  {
    InitializeComponent();
    InitializeWarningLabel();
  }

  private static bool Show(Window owner)
  {
    var displaySettingsWarningDialog = new DisplaySettingsWarningDialog
    {
      Owner = owner
    };

    displaySettingsWarningDialog.ShowDialogWithDisabledMainWindow();

    // The checkbox value is returned even when the window is closed from the header, so closing
    // still accepts the current settings if the box is ticked.
    return displaySettingsWarningDialog.DontShowAgainCheckBox.IsChecked.GetValueOrDefault(false);
  }

  public static void ShowIfNeeded(Window owner, SystemSettings settings)
  {
    DisplaySettings primaryDisplaySettings = DisplaySettings.GetPrimary(owner);
    if(primaryDisplaySettings == settings.AcceptedDisplaySettings)
    {
      // All is well!
      return;
    }

    // Resets the accepted value to the recommended settings. For example, a primary display that
    // now matches the recommended resolution is stored this way without showing the dialog.
    settings.AcceptedDisplaySettings = DisplaySettings.Recommended;
    if((primaryDisplaySettings != settings.AcceptedDisplaySettings) &&
       Show(owner))
    {
      // User has accepted the current display settings, store it.
      settings.AcceptedDisplaySettings = primaryDisplaySettings;
    }

    // Settings are saved whenever the primary settings differed from the accepted ones, including
    // when the box was left unticked.
    settings.Serialize();
  }

  private void Window_Loaded(object sender, RoutedEventArgs e)
  {
    Owner.Center(this);
  }

  private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
  {
    Owner.Center(this);
  }

  private void InitializeWarningLabel()
  {
    WarningLabel.Content = string.Format(TELSALIA.Logic.OS.Culture.UICulture,
                                         CompositeFormatResources.DisplaySettingsWarningDialog_WarningText,
                                         Settings.InstallSettings.Product,
                                         DisplaySettings.Recommended.ResolutionX,
                                         DisplaySettings.Recommended.ResolutionY);
  }

  private void OKButton_Click(object sender, RoutedEventArgs e)
  {
    HandleClose(true);
  }

  private void HeaderPanel_CloseClick(object sender, RoutedEventArgs e)
  {
    HandleClose(false);
  }

  private void HandleClose(bool success)
  {
    DialogResult = success;
    Close();
  }
}
