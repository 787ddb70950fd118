using System;
using System.Windows;
using Scan.Properties;
using Scan.Settings;
using Scan.Windows;
using TELSALIA.Logic.IO.FileSystem;

namespace Scan.Helpers
{
    public static class DirectoryHelper
    {
        /// <summary>
        /// Makes sure the output folder, with its tags resolved now, exists and can be written, and
        /// warns when its drive is nearly full. A missing folder is created; a folder that cannot be
        /// created or written is shown to the user and gives false.
        /// </summary>
        public static bool Check(Window owner, OutputFileSettings outputFile)
        {
            var folder = PathTagsHelper.Resolve(outputFile.Folder, DateTime.Now);
            if (!FileUtility.DirectoryExists(folder))
                FileUtility.CreateFolder(folder);

            if (!FileUtility.DirectoryExists(folder))
            {
                StyledMessageBox.Show($"{Resources.DirectoryHelper_NotCreatedText}\n{folder}", Resources.DirectoryHelper_Title);
                return false;
            }

            if (!FileUtility.DirectoryHasReadWriteAccess(folder))
            {
                StyledMessageBox.Show($"{Resources.DirectoryHelper_NoAccessText}\n{folder}", Resources.DirectoryHelper_Title);
                return false;
            }

            return LowDiskSpaceDialog.ShowIfNeeded(owner, folder);
        }
    }
}
