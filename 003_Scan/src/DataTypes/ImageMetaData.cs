namespace Scan.DataTypes;

/// <summary>
/// The descriptive tags written into a saved image: the program, the scanner maker and model, and
/// a description of the scan.
/// </summary>
public class ImageMetaData
{
    public string Software { get; set; } = "";
    public string Make { get; set; } = "";
    public string Model { get; set; } = "";
    public string Description { get; set; } = "";
}
