using System.Runtime.InteropServices;

namespace Scan.PInvoke.CalibrateLoader;

/// <summary>
/// The setup of the calibration library's service-file generation: the scanner to read from, the
/// folder the files are written to and an optional ini file ("" for none).
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
public struct ART_CALIBRATE_API_GENERATE_SERVICE_FILES_SETUP
{
    private const int MaxPath = 260;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MaxPath)]
    public string iniPath;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MaxPath)]
    public string logPath;

    /// <summary>
    /// The handle of the open scanner, as the engine reports it.
    /// </summary>
    public IntPtr scanner;

    public static ART_CALIBRATE_API_GENERATE_SERVICE_FILES_SETUP Default => new ART_CALIBRATE_API_GENERATE_SERVICE_FILES_SETUP
    {
        iniPath = "",
        logPath = "",
        scanner = IntPtr.Zero
    };
}
