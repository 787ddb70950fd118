using System.Runtime.InteropServices;

namespace Scan.PInvoke.CalibrateLoader;

/// <summary>
/// The engine's calibration library. Its calls block until they are done or cancelled.
/// </summary>
internal static class NativeMethods
{
    private const string CalibrateLibrary = "Calibrate.dll";

    /// <summary>
    /// Reads the calibration and service data from the scanner and writes them as files into
    /// setup.logPath; returns 0 on success, otherwise an error code.
    /// </summary>
    [DllImport(CalibrateLibrary, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    internal static extern int GenerateServiceFiles(ref ART_CALIBRATE_API_GENERATE_SERVICE_FILES_SETUP setup);

    /// <summary>
    /// Calibrates the scanner for setup.cycleMode and stores the calibration in the scanner;
    /// returns 0 on success, otherwise an error code.
    /// </summary>
    [DllImport(CalibrateLibrary, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    internal static extern int Calibrate(ref ART_CALIBRATE_API_CALIBRATE_SETUP setup);

    /// <summary>
    /// Makes a running call of the library return early.
    /// </summary>
    [DllImport(CalibrateLibrary, CallingConvention = CallingConvention.Cdecl)]
    internal static extern int Cancel();
}
