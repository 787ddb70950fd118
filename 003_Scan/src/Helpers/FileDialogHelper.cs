using System.Windows;
using Microsoft.Win32;

namespace Scan.Helpers
{
    /// <summary>
    /// The standard file dialogs the program shows: opening an image, and loading and saving an
    /// XML file.
    /// </summary>
    public static class FileDialogHelper
    {
        private const string ImageFilter = "Images|*.tif;*.tiff;*.jpg;*.jpeg;*.jp2;*.j2k;*.png;*.bmp;*.pdf;*.dwf|All files|*.*";
        private const string XmlFilter = "XML files|*.xml|All files|*.*";

        /// <summary>
        /// Returns the chosen image, or an empty string when the dialog was cancelled.
        /// </summary>
        public static string Open(Window owner)
        {
            var dialog = new OpenFileDialog
            {
                Filter = ImageFilter,
                CheckFileExists = true
            };

            return dialog.ShowDialog(owner) == true ? dialog.FileName : "";
        }

        /// <summary>
        /// Returns the chosen XML file, or null when the dialog was cancelled.
        /// </summary>
        public static string? ShowLoadXmlFile(Window owner, string defaultName)
        {
            var dialog = new OpenFileDialog
            {
                Filter = XmlFilter,
                FileName = defaultName,
                CheckFileExists = true
            };

            return dialog.ShowDialog(owner) == true ? dialog.FileName : null;
        }

        /// <summary>
        /// Returns the file to save to, or null when the dialog was cancelled; the dialog asks
        /// before an existing file is overwritten.
        /// </summary>
        public static string? ShowSaveXmlFile(Window owner, string defaultName)
        {
            var dialog = new SaveFileDialog
            {
                Filter = XmlFilter,
                FileName = defaultName,
                DefaultExt = ".xml",
                OverwritePrompt = true
            };

            return dialog.ShowDialog(owner) == true ? dialog.FileName : null;
        }
    }
}
