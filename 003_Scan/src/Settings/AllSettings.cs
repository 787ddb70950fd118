namespace Scan.Settings;

/// <summary>
/// All settings of a running program. Current is what the user has set now, Preset what the
/// chosen preset or opened file set, and ExportedCurrent what Current was at the last scan, open
/// or save.
/// </summary>
public class AllSettings
{
    public AllSettings()
    {
    }

    public AllSettings(SystemSettings system)
    {
        System = system;
    }

    public HistorySettings Current { get; set; } = HistorySettings.Default;
    public HistorySettings Preset { get; set; } = HistorySettings.Default;
    public HistorySettings ExportedCurrent { get; set; } = HistorySettings.Default;
    public TemporarySettings Temporary { get; set; } = TemporarySettings.Default;
    public SystemSettings System { get; set; } = new();
    public AlphaSettings Alpha { get; set; } = new();
    public RDSettings RD { get; set; } = new();
    public PrinterSettings Printer => System.Printer;
    public SmtpSettings SMTP => System.SMTP;

    /// <summary>
    /// Records Current as exported, by a copy, so later changes show as unexported.
    /// </summary>
    public void UpdateExported()
    {
        ExportedCurrent = Current.Clone();
    }

    public bool HasUnexportedSettings(bool has16BitInput)
    {
        return !Current.HistorySettingsEquals(ExportedCurrent, has16BitInput);
    }
}
