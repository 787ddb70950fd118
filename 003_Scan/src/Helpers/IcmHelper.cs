using System;
using System.IO;

namespace Scan.Helpers
{
    /// <summary>
    /// The colour profiles: the working spaces and the scanner profiles are installed in Windows'
    /// colour folder; the profile embedded in an opened file is written to the temp folder.
    /// </summary>
    public static class IcmHelper
    {
        private static string ColorDirectory => Path.Combine(Environment.SystemDirectory, "spool", "drivers", "color");

        public static string sRGB => Path.Combine(ColorDirectory, "sRGB Color Space Profile.icm");
        public static string Adobe => Path.Combine(ColorDirectory, "AdobeRGB1998.icc");
        public static string ProPhoto => Path.Combine(ColorDirectory, "ProPhoto.icm");

        /// <summary>
        /// Exists only while the opened file has a profile.
        /// </summary>
        public static string Embedded => Path.Combine(PathHelper.TempPath(), "Embedded.icc");

        /// <summary>
        /// Each scanner family has its own profile, named after the model, e.g. "HD Torriro 42.icc".
        /// </summary>
        public static string AutoScannerProfile(ScannerFamilyHelper scannerFamily)
        {
            return Path.Combine(ColorDirectory, scannerFamily.Name + ".icc");
        }

        /// <summary>
        /// Removes the profile of the previously opened file and returns the path the engine writes
        /// the next file's profile to, so a file without one is never given an old profile.
        /// </summary>
        public static string UpdateEmbedded()
        {
            File.Delete(Embedded);
            return Embedded;
        }
    }
}
