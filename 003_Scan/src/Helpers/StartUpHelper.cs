using System.Threading.Tasks;
using System.Windows;
using Scan.State;
using Scan.Windows;

namespace Scan.Helpers
{
    /// <summary>
    /// The dialogs shown once when the program starts, in this order: the display settings warning,
    /// then the scanner search.
    /// </summary>
    public static class StartUpHelper
    {
        /// <summary>
        /// Without a scanner the program closes.
        /// </summary>
        public static Task Run(Window owner, SharedState state, bool demoMode)
        {
            DisplaySettingsWarningDialog.ShowIfNeeded(owner, state.Settings.System);

            if (!ScannerSearchDialog.Show(owner, state, demoMode))
            {
                ShutdownHelper.CloseProgramNoScanner();
            }

            return Task.CompletedTask;
        }
    }
}
