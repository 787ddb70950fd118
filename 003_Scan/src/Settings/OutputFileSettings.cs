using Scan.Helpers;

namespace Scan.Settings;

/// <summary>
/// Where and how a file is saved. Folder and Filename may hold path tags such as "Scan &lt;001&gt;".
/// </summary>
public class OutputFileSettings
{
    public string Folder { get; set; } = SettingsHelper.FolderDefault;
    public string Filename { get; set; } = SettingsHelper.FilenameDefault;
    public FileFormatType FileFormat { get; set; } = SettingsHelper.FileTypeDefault;
    public IfFileExistsType IfFileExists { get; set; } = SettingsHelper.IfFileExistsDefault;
    public bool SaveAs16Bit { get; set; } = SettingsHelper.SaveAs16BitDefault;
    public int JpegCompression { get; set; } = SettingsHelper.JpegCompressionDefault;
    public Jpeg2000CompressionType Jpeg2000Compression { get; set; } = SettingsHelper.Jpeg2000CompressionDefault;
    public int Jpeg2000Ratio { get; set; } = SettingsHelper.Jpeg2000RatioDefault;
    public int Jpeg2000Size { get; set; } = SettingsHelper.Jpeg2000SizeDefault;
    public int PngCompression { get; set; } = SettingsHelper.PngCompressionDefault;
    public bool PdfUseLosslessCompression { get; set; } = SettingsHelper.PdfUseLosslessCompressionDefault;
    /// <summary>
    /// The JPEG quality of a lossy colour PDF.
    /// </summary>
    public float PdfLossyCompression { get; set; } = SettingsHelper.JpegCompressionDefault;
    public TiffCompressionType TiffCompression { get; set; } = SettingsHelper.TiffCompressionDefault;
    public TiffBwCompressionType TiffBwCompression { get; set; } = SettingsHelper.TiffBwCompressionDefault;
    /// <summary>
    /// The JPEG quality of a colour or grayscale DWF.
    /// </summary>
    public int DwfCompression { get; set; } = SettingsHelper.JpegCompressionDefault;
    public DwfBwCompressionType DwfBwCompression { get; set; } = SettingsHelper.DwfBwCompressionDefault;

    /// <summary>
    /// Without 16-bit input there is nothing to save as 16-bit, so the choice does not count.
    /// </summary>
    public bool SaveAs16BitEquals(OutputFileSettings other, bool has16BitInput)
    {
        return !has16BitInput || SaveAs16Bit == other.SaveAs16Bit;
    }

    public bool PresetEquals(OutputFileSettings preset, bool has16BitInput)
    {
        return PathEquals(preset) && FileFormat == preset.FileFormat && IfFileExists == preset.IfFileExists
            && SaveAs16BitEquals(preset, has16BitInput)
            && JpegCompression == preset.JpegCompression
            && Jpeg2000Compression == preset.Jpeg2000Compression
            && Jpeg2000Ratio == preset.Jpeg2000Ratio && Jpeg2000Size == preset.Jpeg2000Size
            && PngCompression == preset.PngCompression
            && PdfUseLosslessCompression == preset.PdfUseLosslessCompression
            && PdfLossyCompression == preset.PdfLossyCompression
            && TiffCompression == preset.TiffCompression && TiffBwCompression == preset.TiffBwCompression
            && DwfCompression == preset.DwfCompression && DwfBwCompression == preset.DwfBwCompression;
    }

    /// <summary>
    /// Folder and file name, ignoring case as Windows paths do.
    /// </summary>
    public bool PathEquals(OutputFileSettings other)
    {
        return string.Equals(Folder, other.Folder, StringComparison.OrdinalIgnoreCase)
            && string.Equals(Filename, other.Filename, StringComparison.OrdinalIgnoreCase);
    }

    public OutputFileSettings Clone() => (OutputFileSettings)MemberwiseClone();
}
