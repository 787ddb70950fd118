using System;
using System.IO;
using System.Windows;
using Ctx.Errors;
using CtxLog;
using Scan.DataTypes;
using Scan.DataTypes.Enums;
using Scan.Helpers;
using Scan.Properties;
using Scan.Settings;
using TELSALIA.Logic.TaskWrapper.File;
using TELSALIA.Logic.TaskWrapper.Filter;
using TELSALIA.Logic.TaskWrapper.ImageTransfer;
using TELSALIA.Logic.TaskWrapper.PInvoke.Types;
using TELSALIA.Logic.TaskWrapper.Scanner;
using TELSALIA.Logic.TaskWrapper.TaskEngine;

namespace Scan.ExtensionMethods;

/// <summary>
/// Builds the engine's transfer options from the task settings.
/// </summary>
public static class TaskSettingsExtensions
{
    /// <summary>
    /// The original's size is detected in the scanned data only where the scanner family allows it
    /// and the width or length is automatic.
    /// </summary>
    public static bool RequiresAutoSize(this TaskSettings settings, bool allowAutoSize)
    {
        return allowAutoSize && (settings.Scan.InputSize.AutoWidth || settings.Scan.InputSize.AutoLength);
    }

    /// <summary>
    /// A scan needs two steps, raw into memory and then filtered to the file, whenever something
    /// is detected in the scanned data first: the size, an automatic level, or the palette of an
    /// indexed image.
    /// </summary>
    public static bool RequiresTwoSteps(this TaskSettings settings, bool allowAutoSize)
    {
        return settings.RequiresAutoSize(allowAutoSize)
               || settings.Levels.AutoBlackPoint || settings.Levels.AutoWhitePoint
               || settings.Levels.AutoEnhanceBlack || settings.Levels.AutoEnhanceWhite
               || settings.ImageType == ImageType.ColorIndexed;
    }

    /// <summary>
    /// The oscilloscope measures across the whole scanner width and runs until it is stopped, at
    /// the scan resolution.
    /// </summary>
    public static void FillOscilloscopeScannerSourceOptions(this TaskSettings settings, int maxWidth, ref ScannerOptions options)
    {
        options.width = maxWidth;
        options.xOffset = 0;
        options.length = 0;
        options.yOffset = 0;
        options.xDpi = settings.Scan.Resolution;
        options.yDpi = settings.Scan.Resolution;
    }

    /// <summary>
    /// The scan area comes from the input size and the alignment, in 1/1200 inch as maxWidth; the
    /// table moves toward its neutral position while scanning.
    /// </summary>
    public static void FillScannerSourceOptions(this TaskSettings settings, SystemSettings system, AlphaSettings alpha,
        int maxWidth, ref ScannerOptions options)
    {
        settings.Scan.InputSize.FillSourceOptions(alpha, maxWidth, ref options);
        options.xDpi = settings.Scan.Resolution;
        options.yDpi = settings.Scan.Resolution;
        options.tableMoveWhileScanning = system.NeutralTablePosition.ToTableMoveTypeWhileScanning();
    }

    public static void FillSuperScannerSourceOptions(this TaskSettings settings, ref SuperScannerOptions options)
    {
        options.lightCycle = settings.Scan.Illumination.Mode.ToTask();
        options.exposuresPerLine = settings.Scan.ExposuresPerLine;
        options.speedLimit = (int)settings.Scan.SpeedLimit;
        options.ale = settings.Scan.ALE;
        options.scanAs16Bit = settings.Scan.ScanAs16Bit;
        options.antiAliasing = settings.Scan.AntiAliasing;
    }

    /// <summary>
    /// Fills every filter from the settings: levels and colour balance into the tone curve (with
    /// the trial gamma curve when the alpha settings ask for it), the colour filters, colour
    /// management (from the embedded profile when the current image is an opened file), the
    /// black-and-white cleanup and method, the output depth, sharpen and smoothen, the turn and the
    /// light cycle blend.
    /// </summary>
    public static void FillFilterOptions(this TaskSettings settings, ScannerFamilyHelper scannerFamily, TransferTargetType target,
        TemporarySettings temporary, AlphaSettings alpha, bool outputTo16Bit, ref FilterCollectionOptions options)
    {
        var imageType = settings.ImageType;
        settings.Levels.FillLutOptions(imageType, ref options.lutOptions);
        settings.Color.FillLutOptions(imageType, ref options.lutOptions);
        options.lutOptions.modifiedGamma = alpha.UseModifiedGamma;
        settings.Color.FillCscOptions(imageType, ref options.cscOptions);
        settings.Levels.FillClcOptions(ref options.clcOptions);
        settings.Color.FillClcOptions(imageType, ref options.clcOptions);
        settings.Color.FillIccOptions(scannerFamily, imageType, temporary.CurrentFile.IsFile, target, ref options.iccOptions);
        settings.Levels.FillDespeckleAndHolefillOptions(imageType, ref options.despeckleOptions, ref options.holefillOptions);
        settings.Levels.FillBwLevelThreshold(imageType, ref options.colorDepthOptions);
        FillColorDepth(imageType, settings.Levels.PaletteSize, temporary.Palette, outputTo16Bit, ref options.colorDepthOptions);

        options.sharpenOptions.radius = (float)settings.SharpenSmoothen.SharpenRadius;
        options.sharpenOptions.amount = settings.SharpenSmoothen.SharpenAmount;
        options.sharpenOptions.threshold = settings.SharpenSmoothen.SharpenThreshold;
        options.smoothenOptions.radius = settings.SharpenSmoothen.SmoothenRadius;
        options.smoothenOptions.amount = settings.SharpenSmoothen.SmoothenAmount;

        var rotation = settings.RotateFlip.GetRotationInfo();
        options.rotateFlipOptions.degrees = rotation.DegreesRotation;
        options.rotateFlipOptions.mirror = rotation.Mirror;

        settings.IlluminationEffect.FillOptions(ref options.combineLightCyclesOptions, alpha);
    }

    /// <summary>
    /// 16 bits per channel are kept only for colour and grayscale; the palette size and the detected
    /// palette count only for indexed colour, the method only for black and white.
    /// </summary>
    private static void FillColorDepth(ImageType imageType, int paletteSize, List<System.Windows.Media.Color> palette, bool outputTo16Bit, ref FilterColorDepthOptions options)
    {
        options.paletteSize = paletteSize;
        switch (imageType)
        {
            case ImageType.Color:
                options.colorDepth = outputTo16Bit ? ColorDepthType.Color16bit : ColorDepthType.Color;
                break;
            case ImageType.ColorIndexed:
                options.colorDepth = ColorDepthType.Indexed;
                options.palette = palette.Select(c => new RGBQUAD { rgbRed = c.R, rgbGreen = c.G, rgbBlue = c.B })
                    .Concat(new RGBQUAD[256]).Take(256).ToArray();
                break;
            case ImageType.Grayscale:
                options.colorDepth = outputTo16Bit ? ColorDepthType.Grayscale16bit : ColorDepthType.Grayscale;
                break;
            case ImageType.BwAdaptive2006:
                options.colorDepth = ColorDepthType.BW;
                options.bwMethod = BwMethodType.Adaptive2006;
                break;
            case ImageType.BwAdaptive2012:
                options.colorDepth = ColorDepthType.BW;
                options.bwMethod = BwMethodType.Adaptive2012;
                break;
            case ImageType.BwErrorDiffused:
                options.colorDepth = ColorDepthType.BW;
                options.bwMethod = BwMethodType.ErrorDiffused;
                break;
            case ImageType.BwThreshold:
                options.colorDepth = ColorDepthType.BW;
                options.bwMethod = BwMethodType.Threshold;
                break;
            default:
                Log.WriteLine(Log.Level.Error, $"Unknown color mode: {imageType}");
                options.colorDepth = ColorDepthType.Color;
                break;
        }
    }

    /// <summary>
    /// Resolves the output file and fills format, compression and metadata. The folder's and file
    /// name's tags are resolved now, and an auto count takes the first free number. A file that
    /// exists is overwritten when IfFileExists says so, when it is the current file being saved
    /// again (not on a first export), or when the user agrees; otherwise the result is
    /// StoppedByUser. The resolved path becomes the current file's path. An opened file was not
    /// scanned here, so its metadata is made now instead of taken from the scan.
    /// </summary>
    public static CtxResult FillTargetOptions(this TaskSettings settings, ScannerFamilyHelper scannerFamily, TemporarySettings temporary,
        ImageMetaData metaData, bool firstExport, ref TransferTargetOptions options, bool outputTo16Bit)
    {
        var output = settings.OutputFile;
        var now = DateTime.Now;
        var folder = PathTagsHelper.Resolve(output.Folder, now);
        var filename = PathTagsHelper.Resolve(output.Filename, now);
        var extension = output.FileFormat.Extension();
        var path = Path.Combine(folder, filename + extension);
        if (PathTagsHelper.HasAutoCount(filename))
        {
            var error = PathTagsHelper.ResolveAutoCount(folder, filename, extension, out path);
            if (error != null)
            {
                Log.WriteLine(Log.Level.Error, $"{error}: {Path.Combine(folder, filename + extension)}");
                return CtxLogicErrors.CreateCtxResult(CtxLogicErrors.CtxLogicErrorValue.ERROR_PASS_THROUGH);
            }
        }

        var ownFile = !firstExport && path == temporary.CurrentFile.Path;
        if (File.Exists(path) && !ownFile && output.IfFileExists == IfFileExistsType.Ask
            && StyledMessageBox.Show($"{Resources.TaskSettingsExtensions_FileExistsText}\n{path}", Resources.TaskSettingsExtensions_FileExistsTitle,
                MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
        {
            return CtxLogicErrors.CreateCtxResult(CtxLogicErrors.CtxLogicErrorValue.StoppedByUser);
        }

        options.outputPath = path;
        options.overwrite = true;
        options.format = output.FileFormat.TaskValue();
        options.saveAs16Bit = outputTo16Bit;
        FillCompression(output, ref options);
        if (temporary.CurrentFile.IsFile)
            metaData = ImageMetaDataHelper.Create(settings, scannerFamily, true);
        options.metaSoftware = metaData.Software;
        options.metaMake = metaData.Make;
        options.metaModel = metaData.Model;
        options.metaDescription = metaData.Description;

        temporary.CurrentFile.Path = path;
        temporary.CurrentFile.FileFormat = output.FileFormat;
        return CtxResult.OK;
    }

    /// <summary>
    /// Only the compression settings of the chosen format are used.
    /// </summary>
    private static void FillCompression(OutputFileSettings output, ref TransferTargetOptions options)
    {
        switch (output.FileFormat)
        {
            case FileFormatType.Tiff:
            case FileFormatType.BigTiff:
                options.compression = output.TiffCompression.TaskValue();
                options.bwCompression = output.TiffBwCompression.TaskValue();
                break;
            case FileFormatType.Dwf:
                options.quality = output.DwfCompression;
                options.bwCompression = output.DwfBwCompression.TaskValue();
                break;
            case FileFormatType.Jpeg:
                options.quality = output.JpegCompression;
                break;
            case FileFormatType.Jpeg2000:
                options.jpeg2000Mode = output.Jpeg2000Compression.TaskValue();
                options.jpeg2000Ratio = output.Jpeg2000Ratio;
                options.jpeg2000Size = output.Jpeg2000Size;
                break;
            case FileFormatType.Pdf:
            case FileFormatType.PdfA:
                options.compression = output.PdfUseLosslessCompression ? CompressionType.Zip : CompressionType.Jpeg;
                options.quality = (int)Math.Round(output.PdfLossyCompression);
                break;
            case FileFormatType.Png:
                options.quality = output.PngCompression;
                break;
        }
    }
}
