using System.Threading.Tasks;
using System.Windows;
using Scan.DataTypes.Enums;
using Scan.Properties;
using Scan.PropertyInterface;

namespace Scan.ExtensionMethods;

/// <summary>
/// What the main window shows for each action state. The overlay holds the stop button and has no
/// background, so a scan's incoming image stays visible while it is shown.
/// </summary>
public static class ActionStateExtensions
{
    /// <summary>
    /// A scan can be stopped until its original moves back; a table move cannot be stopped.
    /// </summary>
    public static async Task<bool> StopButtonIsEnabled(this ActionState actionState, ScannerInterface scanner)
    {
        return actionState switch
        {
            ActionState.Scanning => !await IsOriginalMoving(scanner).ConfigureAwait(true),
            ActionState.Oscilloscope or ActionState.Opening or ActionState.Saving or ActionState.Printing
                or ActionState.Emailing => true,
            _ => false
        };
    }

    /// <summary>
    /// The settings stay open while idle, and during the oscilloscope until stop was pressed.
    /// </summary>
    public static Task<bool> ShouldEnableMainWindow(this ActionState actionState, ScannerInterface scanner, bool stopPressed)
    {
        return Task.FromResult(actionState == ActionState.Idle || (actionState == ActionState.Oscilloscope && !stopPressed));
    }

    /// <summary>
    /// An empty text hides the stop button.
    /// </summary>
    public static string StopButtonText(this ActionState actionState)
    {
        return actionState switch
        {
            ActionState.Scanning or ActionState.Oscilloscope => Resources.ActionStateExtensions_StopText,
            ActionState.Opening or ActionState.Saving or ActionState.Printing or ActionState.Emailing
                => Resources.ActionStateExtensions_CancelText,
            _ => ""
        };
    }

    /// <summary>
    /// The overlay, and with it the stop button, is shown in every state but idle and initializing;
    /// StopButtonIsEnabled decides whether stop can still be clicked.
    /// </summary>
    public static Task<Visibility> ScanningOverlayVisibility(this ActionState actionState, ScannerInterface scanner, bool stopPressed)
    {
        var shown = actionState is not (ActionState.Idle or ActionState.Initializing);
        return Task.FromResult(shown ? Visibility.Visible : Visibility.Collapsed);
    }

    /// <summary>
    /// Only a scan is polled, because the original's movement raises no event.
    /// </summary>
    public static bool ShouldStartTimer(this ActionState actionState)
    {
        return actionState == ActionState.Scanning;
    }

    /// <summary>
    /// The logo stands in for a missing image, except while an image comes in.
    /// </summary>
    public static bool ShouldShowLogo(this ActionState actionState, bool hasData)
    {
        return !hasData && actionState is not (ActionState.Scanning or ActionState.Opening);
    }

    private static async Task<bool> IsOriginalMoving(ScannerInterface scanner)
    {
        return (await scanner.GetOriginalStatus(false).ConfigureAwait(true)).IsMoving();
    }
}
