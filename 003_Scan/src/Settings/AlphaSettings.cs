namespace Scan.Settings;

/// <summary>
/// Trial functions, shown only when the program is started with the alpha switch.
/// </summary>
public class AlphaSettings
{
    public bool Enabled { get; set; }
    public bool UseModifiedGamma { get; set; }
    public bool AntiReflection { get; set; }
    public bool ShowSuggestions { get; set; }
    public HorizontalAlignmentType HorizontalAlignment { get; set; } = HorizontalAlignmentType.Left;

    /// <summary>
    /// Enabled is not a setting but the start switch, so it is neither compared nor reset.
    /// </summary>
    public bool IsDefault()
    {
        return !UseModifiedGamma && !AntiReflection && !ShowSuggestions
            && HorizontalAlignment == HorizontalAlignmentType.Left;
    }

    public void SetDefault()
    {
        UseModifiedGamma = false;
        AntiReflection = false;
        ShowSuggestions = false;
        HorizontalAlignment = HorizontalAlignmentType.Left;
    }
}
