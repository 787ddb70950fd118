namespace Scan.PropertyInterface;

/// <summary>
/// The names under which the engine's property store reports the scanner and takes the printer
/// setup, with the value type each one holds. Flags are bytes where 1 means true, as with
/// TE_HasFactoryAddon.
/// </summary>
public static class PropertyNames
{
    /// <summary>string</summary>
    public const string ScannerName = "TE_ScannerName";
    /// <summary>int, a MechanicalScannerType</summary>
    public const string ScannerType = "TE_ScannerType";
    /// <summary>int, in pixels at 1200 dpi</summary>
    public const string MaxWidth = "TE_ScannerMaxWidth";
    /// <summary>int, in pixels at 1200 dpi</summary>
    public const string MaxLength = "TE_ScannerMaxLength";
    /// <summary>byte flag</summary>
    public const string ManualLoadSupported = "TE_ScannerManualLoad";
    /// <summary>byte flag</summary>
    public const string DemoScanner = "TE_ScannerIsDemo";
    /// <summary>long, the native handle of the open scanner</summary>
    public const string ScannerHandle = "TE_ScannerHandle";
    /// <summary>string</summary>
    public const string FirmwareRelease = "TE_ScannerFirmwareRelease";
    /// <summary>string</summary>
    public const string FirmwareVersion = "TE_ScannerFirmwareVersion";
    /// <summary>int, a LampLeverPosition</summary>
    public const string LampLeverPosition = "TE_ScannerLampLeverPosition";
    /// <summary>int, an OriginalStatusType</summary>
    public const string OriginalStatus = "TE_ScannerOriginalStatus";
    /// <summary>int, a SpeedLimitType</summary>
    public const string SpeedLimit = "TE_ScannerSpeedLimit";
    /// <summary>string, the IP address of the network scanner to open; "" for the connected one</summary>
    public const string ScannerAddress = "TE_ScannerAddress";
    /// <summary>string array, of the same length as the models and addresses</summary>
    public const string NetworkScannerNames = "TE_NetworkScannerNames";
    /// <summary>string array</summary>
    public const string NetworkScannerModels = "TE_NetworkScannerModels";
    /// <summary>string array, IP addresses</summary>
    public const string NetworkScannerAddresses = "TE_NetworkScannerAddresses";

    /// <summary>string</summary>
    public const string PrinterName = "TE_PrinterName";
    /// <summary>string</summary>
    public const string PrinterJobName = "TE_PrinterJobName";
    /// <summary>int</summary>
    public const string PrinterCopies = "TE_PrinterCopies";
    /// <summary>int, a MediaSelectionMethod</summary>
    public const string PrinterMediaSelection = "TE_PrinterMediaSelection";
    /// <summary>string, the paper source's name, used when the media selection is Source</summary>
    public const string PrinterPaperSource = "TE_PrinterPaperSource";
    /// <summary>string, a quality name or "600 x 600 dpi"; "" for the printer's own</summary>
    public const string PrinterQuality = "TE_PrinterQuality";
    /// <summary>int, the unprintable margin in 1/1000 inch</summary>
    public const string PrinterMarginLeft = "TE_PrinterMarginLeft";
    /// <summary>int, the unprintable margin in 1/1000 inch</summary>
    public const string PrinterMarginRight = "TE_PrinterMarginRight";
    /// <summary>int, the unprintable margin in 1/1000 inch</summary>
    public const string PrinterMarginTop = "TE_PrinterMarginTop";
    /// <summary>int, the unprintable margin in 1/1000 inch</summary>
    public const string PrinterMarginBottom = "TE_PrinterMarginBottom";
}
