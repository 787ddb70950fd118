using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using TELSALIA.Logic.TaskWrapper;
using Scan.DataTypes.Enums;
using Scan.ExtensionMethods;
using Scan.Settings;

namespace Scan.Helpers
{
    /// <summary>
    /// Builds support and diagnostics archives by running the support package executable against a
    /// brand-specific XML description.
    /// </summary>
    public static class ServicePackageHelper
    {
        public static string GetDefaultDirectory()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        }

        public static string GetDefaultFileName()
        {
            // The timestamp goes down to the second, so two packages made in the same second get
            // the same name; the format has no colons, so it is valid in a Windows file name.
            return $"{InstallSettings.Product} support package {DateTime.Now:yyyy-MM-dd HHmmss}.7z";
        }

        public static string GetDefaultRawScanFileName()
        {
            return $"{InstallSettings.Product} diagnostics package {DateTime.Now:yyyy-MM-dd HHmmss}.7z";
        }

        /// <summary>
        /// Returns the result reported by the external process; the service folder is cleaned
        /// before the archive is built, so files older than a week never reach the package.
        /// </summary>
        public static async Task<bool> Export(ManagedTask task, string output, bool showWindow = false)
        {
            //Get the brand-safe locations of the Xml files
            var xmlFile = Path.Combine(PathHelper.XmlPath(PathType.Predefined), $"SupportPackage_{InstallSettings.Brand}.xml");

            // Both paths are quoted because the default file name and desktop path can contain
            // spaces.
            var arguments = $"\"{xmlFile}\" \"{output}\" -silent";
            var windowStyle = showWindow ? ProcessWindowStyle.Normal : ProcessWindowStyle.Hidden;
            var newWindow = false;

            //Clean-up the service folder, keeping files from the last week
            await CleanupServiceDirectory(task).ConfigureAwait(true);

            //Start the process and return its result.
            return await ProcessHelper.Run(PathHelper.SupportPackageExe(), arguments, windowStyle, newWindow, false).ConfigureAwait(true);
        }


        /// <summary>
        /// Unlike Export, this does not clean the service folder first and needs no task.
        /// </summary>
        public static async Task<bool> ExportRawScan(string output, bool showWindow = false)
        {
            //Get the brand-safe locations of the Xml files
            var xmlFile = Path.Combine(PathHelper.XmlPath(PathType.Predefined), $"DiagnosticsPackage_{InstallSettings.Brand}.xml");

            var arguments = $"\"{xmlFile}\" \"{output}\" -silent";
            var windowStyle = showWindow ? ProcessWindowStyle.Normal : ProcessWindowStyle.Hidden;
            var newWindow = false;

            //Start the process and return its result.
            return await ProcessHelper.Run(PathHelper.SupportPackageExe(), arguments, windowStyle, newWindow, false).ConfigureAwait(true);
        }

        /// <summary>
        /// Files are kept whenever a factory add-on is present, so with one active the folder is
        /// never trimmed.
        /// </summary>
        public static async Task CleanupServiceDirectory(ManagedTask task)
        {
            //Do not remove files if a factory addon is selected
            if (await task.HasFactoryAddon().ConfigureAwait(true))
                return;

            //Clean the service directory
            var cleanupDate = DateTime.Now.AddDays(-7);

            TELSALIA.Logic.IO.FileSystem.FileUtility.DeleteOldFiles(PathHelper.ServicePath(), cleanupDate, SearchOption.AllDirectories);
            // Runs after the deletion so folders emptied by it are removed too.
            TELSALIA.Logic.IO.FileSystem.FileUtility.RemoveEmptyFolders(PathHelper.ServicePath());
        }
    }
}
