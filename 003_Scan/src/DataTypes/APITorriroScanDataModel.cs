/*
 * A flat record of settable properties. Strings start as "" rather than null, and numbers and
 * flags start at 0 or false. So a record that is never filled still has a value in every field. A
 * 0 cannot be told apart from a setting that was never set.
 */
namespace Scan.DataTypes;

/// <summary>
/// One usage record of a scan, open, save, print or e-mail, sent with the usage statistics. Sizes
/// and levels hold -1 where the setting was automatic.
/// </summary>
public class APITorriroScanDataModel
{
    public string GUID { get; set; } = "";
    public string Source { get; set; } = "";
    public string Target { get; set; } = "";
    /// <summary>
    /// Stored as text although an ImageType enum exists in Scan.DataTypes.Enums; any string fits,
    /// and nothing here checks that it names a member.
    /// </summary>
    public string ImageType { get; set; } = "";
    public string Illumination { get; set; } = "";
    public string LampLeverPositions { get; set; } = "";
    public string NeutralTablePosition { get; set; } = "";
    public int Dpi { get; set; }
    public int Width { get; set; }
    public int Length { get; set; }
    public bool ALE { get; set; }
    /// <summary>
    /// One of four float fields, with Gamma, SharpenRadius and Alignment; every other number in the
    /// record is an int and cannot hold a fraction.
    /// </summary>
    public float Oversize { get; set; }
    public string SpeedLimit { get; set; } = "";
    public bool ScanAs16Bit { get; set; }
    public int ExposuresPerLine { get; set; }
    public bool Invert { get; set; }
    public int BlackPoint { get; set; }
    public int WhitePoint { get; set; }
    public int EnhanceBlack { get; set; }
    public int EnhanceWhite { get; set; }
    public float Gamma { get; set; }
    public int Brightness { get; set; }
    public int Contrast { get; set; }
    public int Despeckle { get; set; }
    public int Holefill { get; set; }
    public int PaletteSize { get; set; }
    public int Red { get; set; }
    public int Green { get; set; }
    public int Blue { get; set; }
    public int Saturation { get; set; }
    public bool EnhanceGray { get; set; }
    public bool EnableColorManagement { get; set; }
    public bool AutoScannerProfile { get; set; }
    public string ColorSpace { get; set; } = "";
    public string ColorSpaceIntent { get; set; } = "";
    public float SharpenRadius { get; set; }
    public int SharpenAmount { get; set; }
    public int SharpenThreshold { get; set; }
    public int SmoothenRadius { get; set; }
    public int SmoothenAmount { get; set; }
    /// <summary>
    /// Held as an int even though a RotationType enum exists; cast it explicitly when filling this,
    /// since C# has no implicit enum-to-int conversion.
    /// </summary>
    public int Rotation { get; set; }
    public bool Mirror { get; set; }
    public int ResizeWidth { get; set; }
    public int ResizeLength { get; set; }
    public int Effect3d { get; set; }
    public float Alignment { get; set; }
    public string FileFormat { get; set; } = "";
    public string FileCompression { get; set; } = "";
    public bool SaveAs16Bit { get; set; }
    public string Printer { get; set; } = "";
    public string PrinterOutput { get; set; } = "";
    public int Copies { get; set; }
    public string Quality { get; set; } = "";
    public bool CLC { get; set; }
}
