/*
 * Runs every image transfer of the application through one shared state object: scanning, opening
 * and saving files, printing, oscilloscope and raw debug scans, and CLC calibration prints. Most
 * operations start from GetDefaultTransferOptions, fill source, filter and target options from the
 * settings, and hand them to state.Task through Transfer. Scanning is either one step (filtered
 * straight to file) or two steps (raw to memory, then detection of size, levels, palette and
 * histogram, then export from memory to file). The detection methods write their findings into the
 * current or temporary settings, and the export options read them from there. StopTransfer raises
 * a stop flag that Scan and Save check before recording an export as done.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using Ctx.Errors;
using CtxLog;
using Scan.DataTypes;
using Scan.DataTypes.Enums;
using Scan.ExtensionMethods;
using Scan.Helpers;
using Scan.Settings;
using Scan.State;
using TELSALIA.Logic.IO.FileSystem;
using TELSALIA.Logic.TaskWrapper.File;
using TELSALIA.Logic.TaskWrapper.Filter;
using TELSALIA.Logic.TaskWrapper.ImageTransfer;
using TELSALIA.Logic.TaskWrapper.TaskEngine;

namespace Scan;

public class TransferHandler
{
    /// <summary>
    /// Shared scanner, printer, settings, task engine and image data; every method here reads or
    /// changes it.
    /// </summary>
    private readonly SharedState state;
    /// <summary>
    /// Only MaxWidth, MaxLength and IsManualLoadSupported are set here. FillScannerOptions reads
    /// MaxWidth, so Scan and ScanRaw set it from the scanner before building options.
    /// </summary>
    private ScanInfo scanInfo;
    /// <summary>
    /// Set by StopTransfer and cleared at the start of each transfer or detection. Because it is
    /// cleared before the work starts, a stop during the work leaves it true afterwards, and
    /// callers skip UpdateExportedFile.
    /// </summary>
    private bool stopFlag;

    public TransferHandler(SharedState state)
    {
        this.state = state;
    }

    /// <summary>
    /// Scanner family capability. It feeds the two-step decision, whether auto-size options are
    /// filled, and whether size detection runs after a scan.
    /// </summary>
    private bool AllowAutoSize => state.Scanner.Family.SupportsAutoSize;

    /// <summary>
    /// Tells UpdateExportedFile whether the current file info comes from opening a file (OpenFile)
    /// or from a scan or save (Export).
    /// </summary>
    private enum OperationType
    {
        OpenFile,
        Export
    }

    /// <summary>
    /// Raises the stop flag before awaiting, so an operation awaiting its own transfer sees the
    /// flag once that transfer returns. A scan is asked to stop its transfer, while other busy
    /// states are cancelled. An unexpected state is logged as an error but is still cancelled.
    /// </summary>
    public async Task StopTransfer()
    {
        Log.WriteLine(Log.Level.Debug, $"Enter, ActionState: {state.ActionState}");
        stopFlag = true;

        switch (state.ActionState)
        {
            case ActionState.Scanning:
                await state.Task.StopTransfer().ConfigureAwait(true);
                break;

            case ActionState.Printing:
            case ActionState.Saving:
            case ActionState.Opening:
            case ActionState.Emailing:
            case ActionState.Oscilloscope:
                await state.Task.Cancel().ConfigureAwait(true);
                break;

            default:
                Log.WriteLine(Log.Level.Error, $"Invalid state: {state.ActionState}");
                await state.Task.Cancel().ConfigureAwait(true);
                break;
        }
    }

    /// <summary>
    /// Common path for all transfers. It logs the serialized options and clears the stop flag, so a
    /// stop left over from an earlier operation does not suppress this one's bookkeeping.
    /// </summary>
    private async Task<CtxResult> Transfer(TransferOptions options)
    {
        Log.WriteLine(Log.Level.Debug, SerializationHelper.Serialize(options, false));
        stopFlag = false;
        return await state.Task.Transfer(options).ConfigureAwait(true);
    }

    /// <summary>
    /// Scan flow: set the speed limit, build the options, transfer, set the crop, record the
    /// export, and in two-step mode run detection and then export the memory image to file. Any
    /// failed step returns its result immediately and skips Update.Reset.
    /// </summary>
    public async Task<CtxResult> Scan()
    {
        Log.WriteLine(Log.Level.Debug, $"Enter, ActionState: {state.ActionState}");
        // If the speed limit cannot be set, the scan stops with a specific error before any
        // options are built.
        if (!await SpeedLimitHelper.SetLimit(state.Scanner, state.Settings.Current.Task.Scan).ConfigureAwait(true))
            return CtxLogicErrors.CreateCtxResult(CtxLogicErrors.CtxLogicErrorValue.SetScannerSpeedLimitError);

        // When true, the scan goes raw into memory so that size and level detection can run on it
        // before the filtered export to file.
        var twoSteps = state.Settings.Current.Task.RequiresTwoSteps(AllowAutoSize);
        scanInfo.MaxWidth = state.Scanner.MaxWidth;
        scanInfo.MaxLength = state.Scanner.MaxLength;
        scanInfo.IsManualLoadSupported = state.Scanner.IsManualLoadSupported;
        (var options, var result) = GetTransferOptionsScan(twoSteps);
        if (!result.IsOK())
            return result;
        PipHelper.SendScanData(state.Settings, options.sourceOptions.source, options.targetOptions.target);
        result = await Transfer(options).ConfigureAwait(true);
        // SetCrop runs before the result is checked, so it also runs after a failed or stopped
        // transfer.
        state.Data.SetCrop();
        if (!result.IsOK())
            return result;
        // Records the settings used for the scan. In two-step mode it runs again after the export,
        // so the final record reflects the settings after detection.
        UpdateExportedFile(OperationType.Export);
        if (twoSteps)
        {
            // Detection changes Current task and viewer settings, and GetTransferOptionsExport
            // clones those settings next, so the export uses the detected values.
            result = await PostScanDetect().ConfigureAwait(true);
            if (!result.IsOK())
                return result;

            (var exportOptions, result) = await GetTransferOptionsExport(TransferTargetType.File, false).ConfigureAwait(true);
            if (!result.IsOK())
                return result;

            result = await Export(exportOptions).ConfigureAwait(true);
            if (!result.IsOK())
                return result;

            if (!stopFlag)
                UpdateExportedFile(OperationType.Export);
        }

        state.Update.Reset();
        return result;
    }

    /// <summary>
    /// Unlike Scan, the speed-limit result is not checked here, so the measurement runs either way.
    /// </summary>
    public async Task<CtxResult> Oscilloscope()
    {
        Log.WriteLine(Log.Level.Debug, $"Enter, ActionState: {state.ActionState}");
        await SpeedLimitHelper.SetLimit(state.Scanner, state.Settings.Current.Task.Scan).ConfigureAwait(true);
        var options = GetDefaultTransferOptions();
        options.transferType = TransferType.Oscilloscope;
        options.sourceOptions.source = TransferSourceType.Scanner;
        state.Settings.Current.Task.FillOscilloscopeScannerSourceOptions(state.Scanner.MaxWidth, ref options.sourceOptions.scannerOptions);

        // The lamp lever position is read from the scanner and sent along with the height
        // measurement data.
        var leverPosition = await state.Scanner.GetLampLeverPosition().ConfigureAwait(true);
        PipHelper.SendHeightMeasurementScanData(state.Settings.System, options.sourceOptions.scannerOptions, leverPosition);

        return await Transfer(options).ConfigureAwait(true);
    }

    /// <summary>
    /// All transfer options come from CLCHelper, built from the printer and alpha settings and the
    /// scanner's maximum width and length.
    /// </summary>
    public async Task<CtxResult> ScanClc()
    {
        Log.WriteLine(Log.Level.Debug, $"Enter, ActionState: {state.ActionState}");
        var options = CLCHelper.GetScanTransferOptions(
            state.Settings.Printer,
            state.Settings.Alpha,
            state.Scanner.MaxWidth,
            state.Scanner.MaxLength);
        return await Transfer(options).ConfigureAwait(true);
    }

    /// <summary>
    /// Returns true after the full delay and false if the token cancels it first; the cancellation
    /// exception is swallowed.
    /// </summary>
    private static async Task<bool> DemoScannerDelay(TimeSpan timeSpan, System.Threading.CancellationToken cancelToken)
    {
        try
        {
            await System.Threading.Tasks.Task.Delay(timeSpan, cancelToken).ConfigureAwait(true);
        }
        catch (System.Threading.Tasks.TaskCanceledException)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Debug scan to memory with debug info written under the raw scan path. Afterwards the full
    /// settings and the options are dumped to files, whether or not the transfer succeeded.
    /// </summary>
    public async Task<CtxResult> ScanRaw()
    {
        Log.WriteLine(Log.Level.Debug, $"Enter, ActionState: {state.ActionState}");
        var options = GetDefaultTransferOptions();
        options.transferType = TransferType.RawDebug;
        options.targetOptions.target = TransferTargetType.Memory;
        options.sourceOptions.scannerOptions.pathEnableDebugInfo = PathHelper.RawScanPath();
        var scanTask = state.Settings.Current.Task.Clone();
        // The scanner receives Color for indexed images, as in GetTransferOptionsScan; the clone
        // keeps the user's setting unchanged.
        if (scanTask.ImageType == ImageType.ColorIndexed)
            scanTask.ImageType = ImageType.Color;
        scanInfo.MaxWidth = state.Scanner.MaxWidth;
        FillScannerOptions(ref options, scanTask);
        
        var result = CtxResult.OK;
        // A demo scanner only waits five seconds with no transfer, so the result stays OK.
        if (state.Scanner.IsDemoScanner)
            await DemoScannerDelay(TimeSpan.FromSeconds(5), System.Threading.CancellationToken.None).ConfigureAwait(true);
        else
            result = await Transfer(options).ConfigureAwait(true);

        File.WriteAllText(PathHelper.RawScanAllSettingsFile(), SerializationHelper.Serialize(state.Settings, true));
        File.WriteAllText(PathHelper.RawScanTransferOptionsFile(), SerializationHelper.Serialize(options, true));
        
        return result;
    }

    /// <summary>
    /// Reads the document info first; on failure it returns before any settings are replaced.
    /// </summary>
    public async Task<CtxResult> OpenFile(string path)
    {
        Log.WriteLine(Log.Level.Debug, $"Enter, ActionState: {state.ActionState}");
        (var result, var documentInfo) = await state.Task.GetFileDocumentInfo(path).ConfigureAwait(true);
        if (!result.IsOK())
            return result;

        // The info is non-null once the result is OK. SetOpenedFileSettings replaces the
        // temporary, preset and current settings with values from the file.
        SetOpenedFileSettings(path, documentInfo!);
        state.Update.Reset();
        var options = GetTransferOptionsOpen();
        PipHelper.SendScanData(state.Settings, options.sourceOptions.source, options.targetOptions.target);
        result = await Transfer(options).ConfigureAwait(true);
        if (!result.IsOK())
            return result;

        // Unlike Scan, the crop is set only after a successful transfer.
        state.Data.SetCrop();
        UpdateExportedFile(OperationType.OpenFile);
        state.Update.Reset();

        return result;
    }

    /// <summary>
    /// Saving is protected by a snapshot. When the target path is unchanged, the existing file is
    /// moved aside to "&lt;path&gt;.tmp" (for example a.tif becomes a.tif.tmp) before export. On
    /// failure the snapshot and the file are restored; on success the temporary copy is deleted.
    /// </summary>
    public async Task<CtxResult> Save()
    {
        Log.WriteLine(Log.Level.Debug, $"Enter, ActionState: {state.ActionState}");
        // Cloned before the export options are built, because building them can change
        // Temporary.CurrentFile.
        var existingFileInfo = state.Settings.Temporary.CurrentFile.Clone();

        (var saveOptions, var result) = await GetTransferOptionsExport(TransferTargetType.File, false).ConfigureAwait(true);
        if (!result.IsOK())
            return result;

        // Compares the snapshot with the path after option building to decide whether the export
        // writes over the existing file.
        var overwrite = existingFileInfo.Path == state.Settings.Temporary.CurrentFile.Path;
        var tempPath = existingFileInfo.Path + ".tmp";
        if (overwrite)
            FileUtility.MoveFile(existingFileInfo.Path, tempPath, true);

        result = await Export(saveOptions).ConfigureAwait(true);
        if (!result.IsOK())
        {
            state.Settings.Temporary.CurrentFile = existingFileInfo;
            if (overwrite)
                FileUtility.MoveFile(tempPath, existingFileInfo.Path, true);
        }
        else
        {
            if (!stopFlag)
                UpdateExportedFile(OperationType.Export);

            if (overwrite)
                FileUtility.DeleteFile(tempPath);
        }

        return result;
    }

    /// <summary>
    /// Prints the memory image. GetTransferOptionsExport also sets the job name, copies and
    /// margins.
    /// </summary>
    public async Task<CtxResult> Print()
    {
        Log.WriteLine(Log.Level.Debug, $"Enter, ActionState: {state.ActionState}");
        (var options, var result) = await GetTransferOptionsExport(TransferTargetType.Printer, false).ConfigureAwait(true);
        if (!result.IsOK())
            return result;

        return await Export(options).ConfigureAwait(true);
    }

    /// <summary>
    /// Fixed job name "CLC" and a single copy are sent to the printer before the CLC helper's
    /// layout options are transferred.
    /// </summary>
    public async Task<CtxResult> PrintClcLayoutFile()
    {
        Log.WriteLine(Log.Level.Debug, $"Enter, ActionState: {state.ActionState}");
        await state.Printer.SetJobName("CLC").ConfigureAwait(true);
        await state.Printer.SetCopies(1).ConfigureAwait(true);

        var options = CLCHelper.GetPrintClcLayoutFileTransferOptions();
        return await Transfer(options).ConfigureAwait(true);
    }

    public async Task<CtxResult> PrintClcGrayBalanceFile()
    {
        Log.WriteLine(Log.Level.Debug, $"Enter, ActionState: {state.ActionState}");
        await state.Printer.SetJobName("CLC").ConfigureAwait(true);
        await state.Printer.SetCopies(1).ConfigureAwait(true);

        var options = CLCHelper.GetPrintClcGrayBalanceTransferOptions();
        return await Transfer(options).ConfigureAwait(true);
    }

    /// <summary>
    /// Used for every memory-to-file or memory-to-printer export; sends the scan data before the
    /// transfer.
    /// </summary>
    private async Task<CtxResult> Export(TransferOptions options)
    {
        PipHelper.SendScanData(state.Settings, options.sourceOptions.source, options.targetOptions.target);
        return await Transfer(options).ConfigureAwait(true);
    }

    /// <summary>
    /// Size detection runs only when the task needs auto size and the scanner allows it. If it
    /// fails, level detection is skipped.
    /// </summary>
    private async Task<CtxResult> PostScanDetect()
    {
        if (state.Settings.Current.Task.RequiresAutoSize(AllowAutoSize))
        {
            var result = await DetectSize().ConfigureAwait(true);
            if (!result.IsOK())
                return result;
        }

        return await Detect().ConfigureAwait(true);
    }

    /// <summary>
    /// Detection steps run in a fixed order: black/white points, enhancement levels, palette, then
    /// raw histogram. Each step builds export options from the Current settings, so a later step
    /// sees values written by an earlier one.
    /// </summary>
    public async Task<CtxResult> Detect()
    {
        Log.WriteLine(Log.Level.Debug, $"Enter, ActionState: {state.ActionState}");
        if (state.Settings.Current.Task.Levels.AutoBlackPoint || state.Settings.Current.Task.Levels.AutoWhitePoint)
        {
            var result = await DetectBwPoint().ConfigureAwait(true);
            if (!result.IsOK())
                return result;
        }

        if (state.Settings.Current.Task.Levels.AutoEnhanceBlack || state.Settings.Current.Task.Levels.AutoEnhanceWhite)
        {
            var result = await DetectEnhanceBw().ConfigureAwait(true);
            if (!result.IsOK())
                return result;
        }

        if (state.Settings.Current.Task.ImageType == ImageType.ColorIndexed)
        {
            var result = await DetectPalette().ConfigureAwait(true);
            if (!result.IsOK())
                return result;
        }

        if (state.Settings.Alpha.ShowSuggestions)
        {
            var result = await DetectRawHistogram().ConfigureAwait(true);
            if (!result.IsOK())
                return result;

            // Suggestions are rebuilt from scratch. If histogram detection failed, the sum below
            // uses the previously stored histogram.
            state.Settings.Temporary.Suggestions = SuggestionType.None;
            // Flags overexposure if any count lies from index 240 up to, but not including, the
            // last entry. For a 256-entry histogram this is bins 240–254; pure white in bin 255 is
            // ignored.
            if (state.Settings.Temporary.RawHistogram.Skip(240).SkipLast(1).Sum() > 0)
            {
                state.Settings.Temporary.Suggestions |= SuggestionType.Overexposure;
            }
        }

        return CtxResult.OK;
    }

    /// <summary>
    /// On success, the detected rectangle, mapped onto the current image size and scan settings,
    /// becomes the viewer crop, which export scaling later reads. With no result, the crop stays as
    /// it was and OK is returned.
    /// </summary>
    public async Task<CtxResult> DetectSize()
    {
        stopFlag = false;
        (var result, var data) = await state.Task.DetectSize().ConfigureAwait(true);
        Log.WriteLine(Log.Level.Debug, $"IsOK: {result.IsOK()}, hasResult: {data.hasResult}, left: {data.left}, right: {data.right}, top: {data.top}, bottom: {data.bottom}, dpiX: {data.dpiX}, dpiY: {data.dpiY}");
        if (!result.IsOK())
            return result;

        if (!data.hasResult)
            return result;

        var imageSize = state.Data.GetDataSize();
        var rect = data.GetDetectedRectangle(imageSize, state.Settings.Current.Task.Scan);
        state.Settings.Current.Viewer.Crop = rect;
        return CtxResult.OK;
    }

    /// <summary>
    /// Measures on a memory export of the current settings. Only points whose auto flag is set are
    /// overwritten, and a failure leaves the levels unchanged.
    /// </summary>
    public async Task<CtxResult> DetectBwPoint()
    {
        (var options, var result) = await GetTransferOptionsExport(TransferTargetType.Memory, false).ConfigureAwait(true);
        if (!result.IsOK())
            return result;

        stopFlag = false;
        (result, var black, var white) = await state.Task.DetectBWPoint(options).ConfigureAwait(true);
        if (result.IsOK())
        {
            Log.WriteLine(Log.Level.Debug, $"black: {black}, white: {white}");
            if (state.Settings.Current.Task.Levels.AutoBlackPoint)
                state.Settings.Current.Task.Levels.BlackPoint = black;
            if (state.Settings.Current.Task.Levels.AutoWhitePoint)
                state.Settings.Current.Task.Levels.WhitePoint = white;
        }

        return result;
    }

    /// <summary>
    /// Same pattern as DetectBwPoint, but for the enhancement levels and their own auto flags.
    /// </summary>
    public async Task<CtxResult> DetectEnhanceBw()
    {
        (var options, var result) = await GetTransferOptionsExport(TransferTargetType.Memory, false).ConfigureAwait(true);
        if (!result.IsOK())
            return result;

        stopFlag = false;
        (result, var black, var white) = await state.Task.DetectBWLevel(options).ConfigureAwait(true);
        if (result.IsOK())
        {
            Log.WriteLine(Log.Level.Debug, $"black: {black}, white: {white}");
            if (state.Settings.Current.Task.Levels.AutoEnhanceBlack)
                state.Settings.Current.Task.Levels.EnhanceBlack = black;
            if (state.Settings.Current.Task.Levels.AutoEnhanceWhite)
                state.Settings.Current.Task.Levels.EnhanceWhite = white;
        }

        return result;
    }

    /// <summary>
    /// Requests a 256-colour palette and keeps only RGB from each quad. A failed detection keeps
    /// the old palette and still returns OK, so Detect continues.
    /// </summary>
    public async Task<CtxResult> DetectPalette()
    {
        (var options, var result) = await GetTransferOptionsExport(TransferTargetType.Memory, false).ConfigureAwait(true);
        if (!result.IsOK())
            return result;

        stopFlag = false;
        (result, var rgbQuads) = await state.Task.DetectPalette(options, 256).ConfigureAwait(true);
        if (result.IsOK())
        {
            Log.WriteLine(Log.Level.Debug, rgbQuads.Text());
            state.Settings.Temporary.Palette = rgbQuads.Select(x => Color.FromRgb(x.rgbRed, x.rgbGreen, x.rgbBlue)).ToList();
        }

        return CtxResult.OK;
    }

    public async Task<CtxResult> DetectRawHistogram()
    {
        (var options, var result) = await GetTransferOptionsExport(TransferTargetType.Memory, false).ConfigureAwait(true);
        if (!result.IsOK())
            return result;

        // Default filters replace the task filters, so the histogram describes the unfiltered
        // image. As with the palette, failure still returns OK.
        options.filterOptions = FilterCollectionOptions.Default;
        (result, var histogram) = await state.Task.DetectHistogram(options).ConfigureAwait(true);
        if (result.IsOK())
        {
            Log.WriteLine(Log.Level.Debug, string.Join(",", histogram));
            state.Settings.Temporary.RawHistogram = histogram.ToList();
        }

        return CtxResult.OK;
    }

    /// <summary>
    /// Rebuilds the settings around an opened file, using only the first page's depth and
    /// resolution. The preset starts from defaults with neutral gamma and white point 255. Its
    /// output points back at the same folder, name and format with Overwrite, so a save without
    /// changes targets the opened file, which is the overwrite case in Save.
    /// </summary>
    private void SetOpenedFileSettings(string path, FileDocumentInfo info)
    {
        state.Settings.Temporary = TemporarySettings.Default;
        state.Settings.Temporary.OpenedFile.Path = path;
        state.Settings.Temporary.OpenedFile.FileFormat = info.format.Convert();
        state.Settings.Temporary.OpenedFile.IsFile = true;
        state.Settings.Temporary.OpenedFile.Is16Bit = info.pages[0].colorDepth.Is16Bit();
        state.Settings.Temporary.OpenedFile.Dpi = info.pages[0].resolution;
        state.Settings.Temporary.CurrentFile = state.Settings.Temporary.OpenedFile.Clone();

        state.Settings.Preset = HistorySettings.Default;
        state.Settings.Preset.Task.Scan.Resolution = info.pages[0].resolution;
        state.Settings.Preset.Task.ImageType = info.pages[0].colorDepth.Convert();
        state.Settings.Preset.Task.Levels.Gamma = 1.0;
        state.Settings.Preset.Task.Levels.WhitePoint = 255;
        state.Settings.Preset.Task.OutputFile.Folder = Path.GetDirectoryName(path) ?? "";
        state.Settings.Preset.Task.OutputFile.Filename = Path.GetFileNameWithoutExtension(path) ?? "";
        state.Settings.Preset.Task.OutputFile.FileFormat = info.format.Convert();
        state.Settings.Preset.Task.OutputFile.IfFileExists = IfFileExistsType.Overwrite;
        state.Settings.Preset.Task.OutputFile.SaveAs16Bit = state.Settings.Temporary.CurrentFile.Is16Bit;
        state.Settings.Current = state.Settings.Preset.Clone();
    }

    /// <summary>
    /// Every transfer shares the same two fixed cache file names in the temp path.
    /// </summary>
    private static TransferOptions GetDefaultTransferOptions()
    {
        var options = TransferOptions.Default;
        options.memoryWriterOptions.cachePath = Path.Combine(PathHelper.TempPath(), "GS.Memory.dat");
        options.scaledMemoryWriterOptions.cachePath = Path.Combine(PathHelper.TempPath(), "GS.ScaledMemory.dat");
        return options;
    }

    /// <summary>
    /// Works on a clone: auto levels are reset to defaults for the scan itself without touching the
    /// user's settings, and detection fills in the real values later. The metadata, however, is
    /// built from the uncloned Current task.
    /// </summary>
    private Tuple<TransferOptions, CtxResult> GetTransferOptionsScan(bool twoSteps)
    {
        var settings = state.Settings.Current.Task.Clone();

        if (settings.ImageType == ImageType.ColorIndexed)
            settings.ImageType = ImageType.Color;

        if (settings.Levels.AutoBlackPoint)
            settings.Levels.BlackPoint = SettingsHelper.BlackPointDefault;

        if (settings.Levels.AutoWhitePoint)
            settings.Levels.WhitePoint = SettingsHelper.WhitePointDefault;

        if (settings.Levels.AutoEnhanceBlack)
            settings.Levels.EnhanceBlack = SettingsHelper.EnhanceBlackDefault;

        if (settings.Levels.AutoEnhanceWhite)
            settings.Levels.EnhanceWhite = SettingsHelper.EnhanceWhiteDefault;

        state.Settings.Temporary.CurrentScanMetaData = ImageMetaDataHelper.Create(state.Settings.Current.Task, state.Scanner.Family, false);
        var options = GetDefaultTransferOptions();
        options.transferType = twoSteps ? TransferType.Raw : TransferType.Filtered;
        options.sourceOptions.source = TransferSourceType.Scanner;
        // In two-step mode the target is Memory, so ShouldOutput16Bit returns false and 16-bit
        // output is decided only at export.
        options.targetOptions.target = twoSteps ? TransferTargetType.Memory : TransferTargetType.File;

        FillScannerOptions(ref options, settings);
        if (AllowAutoSize)
            settings.Scan.InputSize.FillAutoSizeDetectOptions(ref options.filterOptions.sizeDetectOptions);

        var outputTo16Bit = ShouldOutput16Bit(options.targetOptions.target, settings.OutputFile);
        settings.FillFilterOptions(state.Scanner.Family, options.targetOptions.target,
            state.Settings.Temporary, state.Settings.Alpha, outputTo16Bit, ref options.filterOptions);
        // The result from filling the target options is returned with the options, and Scan aborts
        // on it.
        var result = settings.FillTargetOptions(state.Scanner.Family, state.Settings.Temporary,
            state.Settings.Temporary.CurrentScanMetaData, true, ref options.targetOptions, outputTo16Bit);
        state.Settings.Temporary.CurrentFile.Dpi = state.Settings.Current.Task.Scan.Resolution;

        // Scaling applies only to direct scans. In two-step mode, export applies it from the
        // viewer and temporary settings.
        if (!twoSteps)
            settings.Resize.FillScaleOptions(settings.Scan.InputSize, ref options.filterOptions.scaleOptions);

        return Tuple.Create(options, result);
    }

    /// <summary>
    /// Reads scanInfo.MaxWidth, so callers must set it first.
    /// </summary>
    private void FillScannerOptions(ref TransferOptions options, TaskSettings taskSettings)
    {
        taskSettings.FillSuperScannerSourceOptions(ref options.sourceOptions.superScannerOptions);
        taskSettings.FillScannerSourceOptions(state.Settings.System, state.Settings.Alpha, scanInfo.MaxWidth, ref options.sourceOptions.scannerOptions);
    }

    /// <summary>
    /// Filters the file named by Temporary.CurrentFile into memory, without 16-bit output;
    /// SetOpenedFileSettings must have set that path first.
    /// </summary>
    private TransferOptions GetTransferOptionsOpen()
    {
        var options = GetDefaultTransferOptions();

        options.transferType = TransferType.Filtered;
        options.sourceOptions.source = TransferSourceType.File;
        options.targetOptions.target = TransferTargetType.Memory;

        options.sourceOptions.fileOptions.pathOptions.inputPath = state.Settings.Temporary.CurrentFile.Path;
        options.sourceOptions.fileOptions.pathOptions.outputIccPath = IcmHelper.UpdateEmbedded();

        state.Settings.Current.Task.FillFilterOptions(state.Scanner.Family, options.targetOptions.target, state.Settings.Temporary, state.Settings.Alpha,
            false, ref options.filterOptions);
        return options;
    }

    /// <summary>
    /// Builds a filtered memory-to-target export from a clone of Current, so the CLC
    /// colour-management override and the filename redirect below do not persist. Every caller here
    /// passes firstExport as false.
    /// </summary>
    private async Task<Tuple<TransferOptions, CtxResult>> GetTransferOptionsExport(TransferTargetType target, bool firstExport)
    {
        var currentHistorySettings = state.Settings.Current.Clone();
        var exportedHistorySettings = state.Settings.ExportedCurrent;

        var options = GetDefaultTransferOptions();
        options.transferType = TransferType.Filtered;
        options.sourceOptions.source = TransferSourceType.Memory;
        options.targetOptions.target = target;

        // When CLC is enabled for the current source kind, colour management is turned off for
        // printing only.
        if (target == TransferTargetType.Printer && state.Settings.Printer.IsClcEnabled(state.Settings.Temporary.CurrentFile.IsFile))
            currentHistorySettings.Task.Color.EnableColorManagement = false;

        currentHistorySettings.FillSourceOptions(ref options.sourceOptions.memoryOptions);

        var outputTo16Bit = ShouldOutput16Bit(options.targetOptions.target, currentHistorySettings.Task.OutputFile);
        currentHistorySettings.Task.FillFilterOptions(state.Scanner.Family, options.targetOptions.target,
            state.Settings.Temporary, state.Settings.Alpha, outputTo16Bit, ref options.filterOptions);
        currentHistorySettings.Task.Resize.FillScaleOptions(state.Settings.Current.Viewer, state.Settings.Temporary, ref options.filterOptions.scaleOptions);

        // If the output path equals the last exported one, the output is redirected to the current
        // file's folder and base name.
        if (currentHistorySettings.Task.OutputFile.PathEquals(exportedHistorySettings.Task.OutputFile))
        {
            currentHistorySettings.Task.OutputFile.Folder = Path.GetDirectoryName(state.Settings.Temporary.CurrentFile.Path) ?? "";
            currentHistorySettings.Task.OutputFile.Filename = Path.GetFileNameWithoutExtension(state.Settings.Temporary.CurrentFile.Path) ?? "";
        }

        var result = CtxResult.OK;
        // Only File and Printer need target-specific setup; a Memory target keeps the default
        // target options and an OK result.
        switch (target)
        {
            case TransferTargetType.File:
                result = currentHistorySettings.Task.FillTargetOptions(state.Scanner.Family, state.Settings.Temporary,
                    state.Settings.Temporary.CurrentScanMetaData, firstExport, ref options.targetOptions, outputTo16Bit);
                break;
            case TransferTargetType.Printer:
                // The job name is the current file name, or "File" when GetFileName returns null.
                await state.Printer.SetJobName(Path.GetFileName(state.Settings.Temporary.CurrentFile.Path) ?? "File").ConfigureAwait(true);
                await state.Printer.SetCopies(state.Settings.Printer.Copies).ConfigureAwait(true);

                // Margins use the resolution of the last exported settings, not the current ones.
                var filterCropOptions = await state.Printer.SetupPrinterMargins(state.Settings.Printer,
                    state.Settings.ExportedCurrent.Task.Scan.Resolution).ConfigureAwait(true);
                state.Settings.Printer.FillFilterOptions(filterCropOptions, ref options.filterOptions, state.Settings.Temporary.CurrentFile.IsFile);
                break;
        }

        return Tuple.Create(options, result);
    }

    /// <summary>
    /// Stores the current settings as exported, then refreshes the current file info; the flag
    /// tells FillInfo the data came from opening a file.
    /// </summary>
    private void UpdateExportedFile(OperationType operation)
    {
        state.Settings.UpdateExported();
        state.Settings.Temporary.CurrentFile.FillInfo(state, operation == OperationType.OpenFile);
    }

    /// <summary>
    /// All four conditions must hold: 16-bit input data, a file target, a format that supports 16
    /// bits, and SaveAs16Bit. For example, 16-bit input sent to memory or a printer gives false
    /// even with SaveAs16Bit on.
    /// </summary>
    private bool ShouldOutput16Bit(TransferTargetType target, OutputFileSettings outputFileSettings)
    {
        if (!state.Data.Has16BitInput())
            return false;
        if (target != TransferTargetType.File)
            return false;
        if (!outputFileSettings.FileFormat.Supports16Bit())
            return false;

        return outputFileSettings.SaveAs16Bit;
    }
}
