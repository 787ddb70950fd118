namespace Scan.DataTypes;

/// <summary>
/// The switches the program was started with.
/// </summary>
public class CommandLineArguments
{
    /// <summary>
    /// Opens the research and development functions: batch scanning, and the support and
    /// diagnostics package exports show their windows.
    /// </summary>
    public bool RD { get; set; }
    /// <summary>
    /// Shows the alpha settings panel.
    /// </summary>
    public bool Alpha { get; set; }
    /// <summary>
    /// Runs the engine with its demo driver instead of a scanner.
    /// </summary>
    public bool DemoMode { get; set; }
}
