using System.IO;
using Scan.DataTypes;
using Scan.ExtensionMethods;
using Scan.Settings;

namespace Scan.Helpers
{
    public static class ImageMetaDataHelper
    {
        /// <summary>
        /// The program, its brand and the scanner model; an opened file was not scanned here, so it
        /// gets no model. The description gives resolution, image type and, when colour managed,
        /// the output profile, e.g. "300 dpi, Color, sRGB Color Space Profile".
        /// </summary>
        public static ImageMetaData Create(TaskSettings task, ScannerFamilyHelper scannerFamily, bool isOpenedFile)
        {
            var description = $"{task.Scan.Resolution} dpi, {task.ImageType}";
            var iccPath = task.Color.GetIccPath(scannerFamily, task.ImageType, isOpenedFile);
            if (iccPath.Length > 0)
                description += ", " + Path.GetFileNameWithoutExtension(iccPath);

            return new ImageMetaData
            {
                Software = $"{InstallSettings.Product} {InstallSettings.Version}",
                Make = $"{InstallSettings.Brand}",
                Model = isOpenedFile ? "" : scannerFamily.Name,
                Description = description
            };
        }
    }
}
