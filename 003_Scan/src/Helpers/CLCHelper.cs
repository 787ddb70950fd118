using Scan.Settings;
using Scan.ExtensionMethods;
using TELSALIA.Logic.TaskWrapper.File;
using TELSALIA.Logic.TaskWrapper.TaskEngine;

namespace Scan.Helpers
{
    /// <summary>
    /// The transfers of the colour calibration (CLC) of scanner and printer: the layout chart is
    /// printed, the print is scanned into the calibration scan, and the gray balance chart is
    /// printed to check the result. The charts go through neutral filters.
    /// </summary>
    public static class CLCHelper
    {
        /// <summary>
        /// The charts' fields are large, so a low resolution measures them.
        /// </summary>
        private const int ClcResolution = 150;

        /// <summary>
        /// Scans the whole bed in colour into the calibration scan, which names the printer it was
        /// made for; the lamps are combined as the alpha settings choose.
        /// </summary>
        public static TransferOptions GetScanTransferOptions(PrinterSettings printer, AlphaSettings alpha, int maxWidth, int maxLength)
        {
            var options = TransferOptions.Default;
            options.sourceOptions.source = TransferSourceType.Scanner;
            options.sourceOptions.scannerOptions.width = maxWidth;
            options.sourceOptions.scannerOptions.length = maxLength;
            options.sourceOptions.scannerOptions.xDpi = ClcResolution;
            options.sourceOptions.scannerOptions.yDpi = ClcResolution;
            options.sourceOptions.superScannerOptions.exposuresPerLine = 1;
            new IlluminationEffectSettings().FillOptions(ref options.filterOptions.combineLightCyclesOptions, alpha);

            options.targetOptions.target = TransferTargetType.File;
            options.targetOptions.outputPath = PathHelper.ClcScanFile();
            options.targetOptions.format = DocumentFormatType.Tiff;
            options.targetOptions.overwrite = true;
            options.targetOptions.metaSoftware = $"{InstallSettings.Product} {InstallSettings.Version}";
            options.targetOptions.metaDescription = $"CLC {printer.Name}";
            return options;
        }

        public static TransferOptions GetPrintClcLayoutFileTransferOptions()
        {
            return GetPrintTransferOptions(PathHelper.ClcLayoutFile());
        }

        public static TransferOptions GetPrintClcGrayBalanceTransferOptions()
        {
            return GetPrintTransferOptions(PathHelper.ClcGrayBalanceFile());
        }

        private static TransferOptions GetPrintTransferOptions(string chart)
        {
            var options = TransferOptions.Default;
            options.sourceOptions.source = TransferSourceType.File;
            options.sourceOptions.fileOptions.pathOptions.inputPath = chart;
            options.targetOptions.target = TransferTargetType.Printer;
            return options;
        }
    }
}
