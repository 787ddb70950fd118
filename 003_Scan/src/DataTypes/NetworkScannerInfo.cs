namespace Scan.DataTypes;

/// <summary>
/// A scanner found on the network.
/// </summary>
public class NetworkScannerInfo
{
    public string Name { get; set; } = "";
    public string Model { get; set; } = "";
    public string IPAddress { get; set; } = "";
}
