using System.IO;
using Scan.Helpers;

namespace Scan.Settings;

/// <summary>
/// The settings of this installation, kept in SystemSettings.xml in the program's settings folder:
/// read once at start by Deserialize and written by Serialize.
/// </summary>
public class SystemSettings
{
    /// <summary>
    /// Identifies this installation in the usage statistics; made once and then kept.
    /// </summary>
    public string GUID { get; set; } = "";
    public NeutralTablePosition NeutralTablePosition { get; set; } = NeutralTablePosition.Left;
    public UnitType Units { get; set; } = UnitType.mm;
    /// <summary>
    /// The screen resolution the user last accepted, so the display warning is not shown again.
    /// </summary>
    public DisplaySettings AcceptedDisplaySettings { get; set; }
    /// <summary>
    /// The usage statistics service; empty sends nothing.
    /// </summary>
    public string UsageStatisticsAddress { get; set; } = "";
    /// <summary>
    /// The printer and the mail server are chosen once for this installation, so their dialogs
    /// write them here.
    /// </summary>
    public PrinterSettings Printer { get; set; } = new();
    public SmtpSettings SMTP { get; set; } = new();

    private static string FilePath() => Path.Combine(PathHelper.SettingsPath(), "SystemSettings.xml");

    /// <summary>
    /// A missing or unreadable file gives the defaults (an unreadable one is logged). Without a
    /// GUID a new one is made and saved at once, so it stays the same from then on.
    /// </summary>
    public static SystemSettings Deserialize()
    {
        var settings = new SystemSettings();
        var file = FilePath();
        try
        {
            if (File.Exists(file))
                settings = SerializationHelper.Deserialize<SystemSettings>(file);
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException or InvalidOperationException)
        {
            Log.WriteLine(Log.Level.Error, $"Cannot read {file}: {e.Message}");
        }

        if (string.IsNullOrEmpty(settings.GUID))
        {
            settings.GUID = Guid.NewGuid().ToString();
            settings.Serialize();
        }

        return settings;
    }

    public void Serialize()
    {
        SerializationHelper.Serialize(FilePath(), this);
    }
}
