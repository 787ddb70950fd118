namespace Scan.PInvoke.CalibrateLoader;

/// <summary>
/// What the calibration library is asked to do; its name is recorded with the calibration data.
/// </summary>
public enum ApiMode
{
    Calibrate,
    GenerateServiceFiles
}
