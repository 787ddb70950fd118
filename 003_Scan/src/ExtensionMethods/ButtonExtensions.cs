/*
 * Maps a ButtonState value onto a WPF Button by setting its visibility, style and enabled flag
 * together in one call. The three properties always change as a set, and the styles come from
 * ResourceHelper.
 */
using Scan.DataTypes.Enums;
using Scan.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace Scan.ExtensionMethods;

public static class ButtonExtensions
{
    /// <summary>
    /// Every branch assigns all three properties, so a button leaving any state is fully reset. The
    /// default branch is listed before Primary and Warning, but it only catches values not named by
    /// another label.
    /// </summary>
    public static void SetButtonState(this Button button, ButtonState buttonState)
    {
        switch (buttonState)
        {
            case ButtonState.Collapsed:
                button.Visibility = Visibility.Collapsed;
                button.Style = ResourceHelper.SecondaryTextButtonStyle;
                button.IsEnabled = false;
                break;
            case ButtonState.Disabled:
                button.Visibility = Visibility.Visible;
                button.Style = ResourceHelper.SecondaryTextButtonStyle;
                button.IsEnabled = false;
                break;
            default:
                button.Visibility = Visibility.Visible;
                button.Style = ResourceHelper.SecondaryTextButtonStyle;
                button.IsEnabled = true;
                break;
            case ButtonState.Primary:
                button.Visibility = Visibility.Visible;
                button.Style = ResourceHelper.PrimaryTextButtonStyle;
                button.IsEnabled = true;
                break;
            case ButtonState.Warning:
                button.Visibility = Visibility.Visible;
                button.Style = ResourceHelper.WarningTextButtonStyle;
                button.IsEnabled = true;
                break;
        }
    }
}
