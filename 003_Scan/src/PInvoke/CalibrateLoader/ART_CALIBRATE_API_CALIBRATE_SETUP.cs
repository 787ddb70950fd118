using System.Runtime.InteropServices;

namespace Scan.PInvoke.CalibrateLoader;

/// <summary>
/// The setup of the calibration library's calibration: the scanner to calibrate, the light cycle
/// to calibrate it for, the folder its log is written to and an optional ini file ("" for none).
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
public struct ART_CALIBRATE_API_CALIBRATE_SETUP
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

    /// <summary>
    /// The engine's LightCycleType of the illumination to calibrate.
    /// </summary>
    public int cycleMode;

    public static ART_CALIBRATE_API_CALIBRATE_SETUP Default => new ART_CALIBRATE_API_CALIBRATE_SETUP
    {
        iniPath = "",
        logPath = "",
        scanner = IntPtr.Zero,
        cycleMode = 0
    };
}
