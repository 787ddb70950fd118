namespace Scan.Settings;

/// <summary>
/// Research and development functions, shown only when the program is started with the RD switch.
/// </summary>
public class RDSettings
{
    public bool Enabled { get; set; }
    /// <summary>
    /// Scan again and again until stopped.
    /// </summary>
    public bool Batch { get; set; }
}
