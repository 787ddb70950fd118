using Scan.Helpers;

namespace Scan.Settings;

public class PrinterSettings
{
    public string Name { get; set; } = "";
    public MediaSelectionMethod MediaSelection { get; set; } = MediaSelectionMethod.None;
    public string PaperSource { get; set; } = "";
    public int Copies { get; set; } = SettingsHelper.CopiesDefault;
    /// <summary>
    /// The printer's print quality by name; empty leaves the printer's own.
    /// </summary>
    public string Quality { get; set; } = "";
    /// <summary>
    /// Colour calibration of the scanner and printer together (CLC).
    /// </summary>
    public bool CLC { get; set; }

    /// <summary>
    /// The calibration is made for what this scanner scans, so it is used for scans only, never for
    /// opened files.
    /// </summary>
    public bool IsClcEnabled(bool isFile) => CLC && !isFile;
}
