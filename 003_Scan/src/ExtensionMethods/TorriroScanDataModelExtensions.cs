/*
 * Copies the application's settings into an APITorriroScanDataModel record describing one scan,
 * height measurement or calibration run. The public entry points set Source and Target, then fan
 * out into private Fill overloads, one per settings group. Sizes and levels set to automatic are
 * written as -1. Groups that do not apply to the image type or target are skipped, which leaves
 * those model fields as they were. Enum values are stored as their names via ToString.
 */
using Scan.DataTypes.Enums;
using Scan.Helpers;
using Scan.PInvoke;
using Scan.Settings;
using TELSALIA.Logic.TaskWrapper.TaskEngine;

namespace Scan.ExtensionMethods;

public static class TorriroScanDataModelExtensions
{
    /// <summary>
    /// Output details are added only for File (format and compression) and Printer (printer and
    /// copies). Any other target records just the system and current task settings.
    /// </summary>
    public static void Fill(this DataTypes.APITorriroScanDataModel data, AllSettings settings, TransferSourceType source,
        TransferTargetType target)
    {
        data.Source = source.ToString();
        data.Target = target.ToString();

        data.Fill(settings.System);
        data.Fill(settings.Current);
        switch (target)
        {
            case TransferTargetType.File:
                data.Fill(settings.Current.Task.OutputFile, settings.Current.Task.ImageType);
                break;
            case TransferTargetType.Printer:
                data.Fill(settings.Printer);
                break;
        }
    }

    /// <summary>
    /// Used when the target is a free-form name, so no output-file or printer details are recorded.
    /// </summary>
    public static void Fill(this DataTypes.APITorriroScanDataModel data, AllSettings settings, TransferSourceType source,
        string target)
    {
        data.Source = source.ToString();
        data.Target = target;

        data.Fill(settings.System);
        data.Fill(settings.Current);
    }

    /// <summary>
    /// A height measurement has fixed parameters: Color image type and illumination mode A, with
    /// Dpi taken from the horizontal resolution only. Width and length come straight from the
    /// scanner options, without the -1 auto convention.
    /// </summary>
    public static void FillHeightMeasurement(this DataTypes.APITorriroScanDataModel data, SystemSettings system,
        TELSALIA.Logic.TaskWrapper.Scanner.ScannerOptions options, LampLeverPosition lever)
    {
        data.Source = TransferSourceType.Scanner.ToString();
        data.Target = "HeightMeasurement";

        data.Fill(system);
        data.ImageType = ImageType.Color.ToString();
        data.Dpi = options.xDpi;
        data.Width = options.width;
        data.Length = options.length;
        data.Illumination = IlluminationMode.A.ToString();
        data.LampLeverPositions = lever.ToString();
    }

    /// <summary>
    /// Calibration records only the system identity, the calibration mode as target, and the lamp
    /// lever position.
    /// </summary>
    public static void FillCalibration(this DataTypes.APITorriroScanDataModel data, SystemSettings system,
        CalibrateLoader.ApiMode apiMode, LampLeverPosition lever)
    {
        data.Source = TransferSourceType.Scanner.ToString();
        data.Target = apiMode.ToString();

        data.Fill(system);
        data.LampLeverPositions = lever.ToString();
    }

    private static void Fill(this DataTypes.APITorriroScanDataModel data, SystemSettings settings)
    {
        data.GUID = settings.GUID;
        data.NeutralTablePosition = settings.NeutralTablePosition.ToString();
    }

    /// <summary>
    /// Color fields are filled only for color-group image types. Gray or black-and-white runs keep
    /// whatever color values the model already held.
    /// </summary>
    private static void Fill(this DataTypes.APITorriroScanDataModel data, HistorySettings settings)
    {
        data.ImageType = settings.Task.ImageType.ToString();

        data.Fill(settings.Task.Scan);
        data.Fill(settings.Task.Levels, settings.Task.ImageType);

        if (settings.Task.ImageType.IsColorGroup())
        {
            data.Fill(settings.Task.Color);
        }

        data.Fill(settings.Task.SharpenSmoothen);
        data.Fill(settings.Task.RotateFlip);
        data.Fill(settings.Task.Resize);
        data.Fill(settings.Task.IlluminationEffect);
        data.Fill(settings.Viewer);
    }

    private static void Fill(this DataTypes.APITorriroScanDataModel data, ScanSettings settings)
    {
        data.Illumination = settings.Illumination.Mode.ToString();
        data.LampLeverPositions = settings.Illumination.LampLeverPosition.ToString();
        // Auto sizes become -1. Fixed sizes are cast to int, which drops any fraction, so 210.7 is
        // stored as 210.
        data.Width = settings.InputSize.AutoWidth ? -1 : (int)settings.InputSize.Width;
        data.Length = settings.InputSize.AutoLength ? -1 : (int)settings.InputSize.Length;
        data.ALE = settings.ALE;
        data.Oversize = settings.InputSize.Oversize;
        data.Dpi = settings.Resolution;
        data.SpeedLimit = settings.SpeedLimit.ToString();
        data.ScanAs16Bit = settings.ScanAs16Bit;
        data.ExposuresPerLine = settings.ExposuresPerLine;
    }

    /// <summary>
    /// Each level set to automatic is written as -1 instead of its manual value.
    /// </summary>
    private static void Fill(this DataTypes.APITorriroScanDataModel data, LevelsSettings settings, ImageType imageType)
    {
        data.Invert = settings.Invert;
        data.BlackPoint = settings.AutoBlackPoint ? -1 : settings.BlackPoint;
        data.WhitePoint = settings.AutoWhitePoint ? -1 : settings.WhitePoint;
        data.EnhanceBlack = settings.AutoEnhanceBlack ? -1 : settings.EnhanceBlack;
        data.EnhanceWhite = settings.AutoEnhanceWhite ? -1 : settings.EnhanceWhite;

        data.Gamma = (float)settings.Gamma;
        // Brightness holds a different setting per image type. Color, indexed and gray use the
        // brightness; the two adaptive black-and-white modes use their adaptive level;
        // error-diffused and threshold modes use the threshold. Any other type gets 0.
        data.Brightness = imageType switch
        {
            ImageType.Color => settings.Brightness,
            ImageType.ColorIndexed => settings.Brightness,
            ImageType.Grayscale => settings.Brightness,
            ImageType.BwAdaptive2006 => settings.BwAdaptiveLevel2006,
            ImageType.BwAdaptive2012 => settings.BwAdaptiveLevel2012,
            ImageType.BwErrorDiffused => settings.BwThreshold,
            ImageType.BwThreshold => settings.BwThreshold,
            _ => 0
        };
        data.Contrast = settings.Contrast;

        // Despeckle and hole fill apply only to black-and-white types, and palette size only to
        // indexed color.
        if (imageType.IsBwGroup())
        {
            data.Despeckle = settings.Despeckle;
            data.Holefill = settings.Holefill;
        }

        if (imageType == ImageType.ColorIndexed)
        {
            data.PaletteSize = settings.PaletteSize;
        }
    }

    private static void Fill(this DataTypes.APITorriroScanDataModel data, ColorSettings settings)
    {
        data.Red = settings.Red;
        data.Green = settings.Green;
        data.Blue = settings.Blue;
        data.Saturation = settings.Saturation;
        data.EnhanceGray = settings.EnhanceGray;

        data.EnableColorManagement = settings.EnableColorManagement;
        data.AutoScannerProfile = settings.AutoScannerProfile;
        data.ColorSpace = settings.ColorSpace.ToString();
        data.ColorSpaceIntent = settings.ColorSpaceIntent.ToString();
    }

    private static void Fill(this DataTypes.APITorriroScanDataModel data, SharpenSmoothenSettings settings)
    {
        data.SharpenRadius = (float)settings.SharpenRadius;
        data.SharpenAmount = settings.SharpenAmount;
        data.SharpenThreshold = settings.SharpenThreshold;
        data.SmoothenRadius = settings.SmoothenRadius;
        data.SmoothenAmount = settings.SmoothenAmount;
    }

    private static void Fill(this DataTypes.APITorriroScanDataModel data, RotateFlipSettings settings)
    {
        var rotationInfo = settings.GetRotationInfo();
        data.Rotation = rotationInfo.DegreesRotation;
        data.Mirror = rotationInfo.Mirror;
    }

    private static void Fill(this DataTypes.APITorriroScanDataModel data, ResizeSettings settings)
    {
        data.ResizeWidth = settings.AutoWidth ? -1 : (int)settings.Width;
        data.ResizeLength = settings.AutoLength ? -1 : (int)settings.Length;
    }

    private static void Fill(this DataTypes.APITorriroScanDataModel data, IlluminationEffectSettings settings)
    {
        data.Effect3d = settings.Effect3D;
    }

    private static void Fill(this DataTypes.APITorriroScanDataModel data, ViewerSettings settings)
    {
        data.Alignment = settings.Alignment;
    }

    /// <summary>
    /// FileCompression is a readable summary that depends on the format and the image type.
    /// Black-and-white images use the separate BW compression setting for DWF and TIFF, and record
    /// nothing for PDF.
    /// </summary>
    private static void Fill(this DataTypes.APITorriroScanDataModel data, OutputFileSettings settings,
        ImageType imageType)
    {
        data.FileFormat = settings.FileFormat.ToString();

        switch (settings.FileFormat)
        {
            case FileFormatType.Bmp:
                data.FileCompression = "";
                break;
            case FileFormatType.Dwf:
                data.FileCompression = imageType.IsBwGroup()
                    ? settings.DwfBwCompression.ToString()
                    : $"{settings.DwfCompression}";
                break;
            case FileFormatType.Jpeg:
                data.FileCompression = $"{settings.JpegCompression}";
                break;
            case FileFormatType.Jpeg2000:
                // A fixed ratio of 10 is written as "1:10" and a fixed size of 5 as "5MB". Unknown
                // modes give an empty string.
                data.FileCompression = settings.Jpeg2000Compression switch
                {
                    Jpeg2000CompressionType.Lossless => "Lossless",
                    Jpeg2000CompressionType.FixedRatio => $"1:{settings.Jpeg2000Ratio}",
                    Jpeg2000CompressionType.FixedSize => $"{settings.Jpeg2000Size}MB",
                    _ => ""
                };
                break;
            case FileFormatType.Pdf or FileFormatType.PdfA:
                // The lossy PDF value is formatted with the UI culture.
                data.FileCompression = imageType.IsBwGroup()
                    ? ""
                    : settings.PdfUseLosslessCompression
                        ? "Lossless"
                        : settings.PdfLossyCompression.ToString(TELSALIA.Logic.OS.Culture.UICulture);
                break;
            case FileFormatType.Png:
                data.FileCompression = $"{settings.PngCompression}";
                break;
            case FileFormatType.Tiff or FileFormatType.BigTiff:
                data.FileCompression =
                    imageType.IsBwGroup() ? settings.TiffBwCompression.ToString() : settings.TiffCompression.ToString();
                break;
            default:
                data.FileCompression = "";
                break;
        }

        data.SaveAs16Bit = settings.SaveAs16Bit;
    }

    private static void Fill(this DataTypes.APITorriroScanDataModel data, PrinterSettings settings)
    {
        data.Printer = settings.Name;
        // Paper-source selection records the source name, and media selection records the name of
        // the selection method. None or unknown methods record an empty string.
        data.PrinterOutput = settings.MediaSelection switch
        {
            MediaSelectionMethod.Source => settings.PaperSource,
            MediaSelectionMethod.Media => settings.MediaSelection.ToString(),
            MediaSelectionMethod.None => "",
            _ => ""
        };
        data.Copies = settings.Copies;
        data.Quality = settings.Quality;
        data.CLC = settings.CLC;
    }
}
