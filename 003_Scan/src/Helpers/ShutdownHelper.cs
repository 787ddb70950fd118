using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using CtxLog;
using Scan.PropertyInterface;
using TELSALIA.Logic.TaskWrapper.Scanner;

namespace Scan.Helpers
{
    /// <summary>
    /// Ends the program, or suspends or shuts down Windows, with the scanner parked first. The
    /// callers have already dealt with unsaved changes.
    /// </summary>
    public static class ShutdownHelper
    {
        /// <summary>
        /// Set once the program is being closed here, so the main window closes without asking
        /// about unsaved changes again.
        /// </summary>
        public static bool IsClosingProgram { get; private set; }

        /// <summary>
        /// Without a scanner there is nothing to park.
        /// </summary>
        public static void CloseProgramNoScanner()
        {
            Log.AlwaysWriteLine(Log.Level.Information, "No scanner, closing");
            Close();
        }

        public static async Task CloseProgram(ScannerInterface scanner)
        {
            await ParkScanner(scanner).ConfigureAwait(true);
            Close();
        }

        /// <summary>
        /// The program closes once Windows has accepted the shutdown; if it refuses, the program
        /// stays open.
        /// </summary>
        public static async Task ShutdownWindows(ScannerInterface scanner)
        {
            await ParkScanner(scanner).ConfigureAwait(true);
            if (await ProcessHelper.Run("shutdown.exe", "/s /t 0", ProcessWindowStyle.Hidden, false, false).ConfigureAwait(true))
            {
                Close();
            }
        }

        /// <summary>
        /// The program keeps running; after the resume the main window searches for the scanner
        /// again.
        /// </summary>
        public static async Task SuspendWindows(ScannerInterface scanner)
        {
            await ParkScanner(scanner).ConfigureAwait(true);
            if (!NativeMethods.SetSuspendState(false, false, false))
            {
                Log.WriteLine(Log.Level.Error, $"SetSuspendState failed: {Marshal.GetLastWin32Error()}");
            }
        }

        /// <summary>
        /// Raises the bridge to its rest position and centres the table, where both stay while
        /// the scanner is off; the demo scanner does not move.
        /// </summary>
        private static async Task ParkScanner(ScannerInterface scanner)
        {
            if (scanner.IsDemoScanner)
            {
                return;
            }

            await scanner.MoveBridge(BridgeMoveType.ToPosition, 0, 2, 0).ConfigureAwait(true);
            await scanner.MoveTable(TableMoveType.ToMiddle).ConfigureAwait(true);
        }

        private static void Close()
        {
            IsClosingProgram = true;
            Application.Current.Shutdown();
        }

        private static class NativeMethods
        {
            [DllImport("powrprof.dll", SetLastError = true)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool SetSuspendState([MarshalAs(UnmanagedType.I1)] bool hibernate,
                [MarshalAs(UnmanagedType.I1)] bool forceCritical, [MarshalAs(UnmanagedType.I1)] bool disableWakeEvent);
        }
    }
}
