namespace Scan.DataTypes;

/// <summary>
/// The machine and program details sent with the usage statistics.
/// </summary>
public class APITorriroSystemDataModel
{
    public string GUID { get; set; } = "";
    public string OS { get; set; } = "";
    public string OSLanguage { get; set; } = "";
    public string Product { get; set; } = "";
    public string ProgramVersion { get; set; } = "";
    public string ProgramLanguage { get; set; } = "";
    public int CpuCount { get; set; }
    public string CpuName { get; set; } = "";
    public string RamGB { get; set; } = "";
}
