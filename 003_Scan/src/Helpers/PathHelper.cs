using System;
using System.IO;
using CtxLog;
using Scan.DataTypes.Enums;
using Scan.Settings;

namespace Scan.Helpers
{
    /// <summary>
    /// The program's folders and files. The data folders sit under the local application data
    /// folder as Brand\Product (for example %LOCALAPPDATA%\Belmetor\Scan) and are created when
    /// they are asked for; the predefined XML files and SupportPackage.exe sit beside the program.
    /// </summary>
    public static class PathHelper
    {
        private static string ProgramPath()
        {
            return AppContext.BaseDirectory;
        }

        /// <summary>
        /// The predefined files are shipped in the program's Xml folder; an unknown type is logged
        /// and given that folder too.
        /// </summary>
        public static string XmlPath(PathType type)
        {
            if (type != PathType.Predefined)
                Log.WriteLine(Log.Level.Error, $"Unknown path type: {type}");

            return Path.Combine(ProgramPath(), "Xml");
        }

        public static string SupportPackageExe()
        {
            return Path.Combine(ProgramPath(), "SupportPackage.exe");
        }

        /// <summary>
        /// The image the demo driver serves in demo mode, shipped beside the program.
        /// </summary>
        public static string DemoImage()
        {
            return Path.Combine(ProgramPath(), "DemoImage.tif");
        }

        private static string DataPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                $"{InstallSettings.Brand}", InstallSettings.Product);
        }

        public static string SettingsPath()
        {
            return CreatedPath(Path.Combine(DataPath(), "Settings"));
        }

        /// <summary>
        /// The engine's log and service files; the support package collects this folder.
        /// </summary>
        public static string ServicePath()
        {
            return CreatedPath(Path.Combine(DataPath(), "Service"));
        }

        public static string TempPath()
        {
            return CreatedPath(Path.Combine(DataPath(), "Temp"));
        }

        /// <summary>
        /// The engine writes its debug data of a raw scan here; the diagnostics package collects
        /// this folder with the two settings files in it.
        /// </summary>
        public static string RawScanPath()
        {
            return CreatedPath(Path.Combine(DataPath(), "RawScan"));
        }

        public static string RawScanAllSettingsFile()
        {
            return Path.Combine(RawScanPath(), "AllSettings.xml");
        }

        public static string RawScanTransferOptionsFile()
        {
            return Path.Combine(RawScanPath(), "TransferOptions.xml");
        }

        /// <summary>
        /// Inside the service folder, so the support package made right after picks these files up.
        /// </summary>
        public static string TemporarySupportFiles()
        {
            return CreatedPath(Path.Combine(ServicePath(), "TemporarySupportFiles"));
        }

        public static string StoredEmailAddressesFile()
        {
            return Path.Combine(SettingsPath(), "EmailAddresses.xml");
        }

        /// <summary>
        /// The charts of the colour calibration (CLC) are shipped in the program's Clc folder.
        /// </summary>
        public static string ClcLayoutFile()
        {
            return Path.Combine(ProgramPath(), "Clc", "ClcLayout.tif");
        }

        public static string ClcGrayBalanceFile()
        {
            return Path.Combine(ProgramPath(), "Clc", "ClcGrayBalance.tif");
        }

        /// <summary>
        /// The scan of the printed layout chart, which the calibration is made from.
        /// </summary>
        public static string ClcScanFile()
        {
            return Path.Combine(CreatedPath(Path.Combine(DataPath(), "Clc")), "ClcScan.tif");
        }

        private static string CreatedPath(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
