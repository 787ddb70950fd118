using System.Threading.Tasks;
using System.Windows;
using Scan.DataTypes.Enums;
using Scan.Properties;
using Scan.PropertyInterface;

namespace Scan.ExtensionMethods;

/// <summary>
/// What the main window shows for each action state. A scan shows its incoming image, so it is
/// covered only once stop was pressed or while the original moves back; the other transfers show
/// nothing to watch and are covered throughout.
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
    /// The settings stay open while idle, and during the oscilloscope while nothing covers them.
    /// </summary>
    public static async Task<bool> ShouldEnableMainWindow(this ActionState actionState, ScannerInterface scanner, bool stopPressed)
    {
        return actionState == ActionState.Idle
               || (actionState == ActionState.Oscilloscope
                   && await actionState.ScanningOverlayVisibility(scanner, stopPressed).ConfigureAwait(true) == Visibility.Collapsed);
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

    public static async Task<Visibility> ScanningOverlayVisibility(this ActionState actionState, ScannerInterface scanner, bool stopPressed)
    {
        var covered = actionState switch
        {
            ActionState.Scanning => stopPressed || await IsOriginalMoving(scanner).ConfigureAwait(true),
            ActionState.Oscilloscope => stopPressed,
            ActionState.MovingTable or ActionState.Opening or ActionState.Saving or ActionState.Printing
                or ActionState.Emailing => true,
            _ => false
        };
        return covered ? Visibility.Visible : Visibility.Collapsed;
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
