/*
 * Adds the files and directory trees named in a PackageInfo to ZipEntries as open file streams.
 * AddFiles places each listed file under its OutputDirectory. The public AddDirectories checks
 * each root and passes it to a private recursive overload, which adds a directory's own files and
 * then descends into its subdirectories, extending the archive path with each subdirectory name.
 * Filters skip files by name suffix and directories by exact full path. Each failure is reported
 * through ConsoleOutput and skipped, so one bad entry does not stop the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SupportPackage.DataTypes;
using SupportPackage.ExtensionMethods;
using System.IO;

namespace SupportPackage.Helpers
{
    public static class FileHelper
    {
        public static void AddFiles(ZipEntries zip, PackageInfo info)
        {
            foreach (FileEntry entry in info.FileEntries)
            {
                // An empty or missing path gives only a warning, and the package is still built
                // without it.
                if (String.IsNullOrEmpty(entry.SanitizedInputFile) || !File.Exists(entry.SanitizedInputFile))
                    ConsoleOutput.Warning(String.Format("{0} doesn't exist...", entry.SanitizedInputFile), 1);
                
                else
                {
                    try
                    {
                        ConsoleOutput.Message(String.Format("Adding {0}...", entry.SanitizedInputFile), 1);
                        // Only the file name is kept, so C:\Logs\a.log with OutputDirectory Logs
                        // becomes Logs\a.log in the archive.
                        string zipPath = Path.Combine(entry.OutputDirectory, Path.GetFileName(entry.SanitizedInputFile));
                        zip.AddFile(entry.SanitizedInputFile, zipPath);
                    }
                    catch (Exception exc)
                    {
                        ConsoleOutput.Error("Ignoring: " + exc.Message);
                    }
                }
            }
        }

        public static void AddDirectories(ZipEntries zip, PackageInfo info)
        {
            foreach (DirectoryEntry entry in info.DirectoryEntries)
            {
                try
                {
                    if (String.IsNullOrEmpty(entry.SanitizedInputDirectory) || !Directory.Exists(entry.SanitizedInputDirectory))
                    {
                        ConsoleOutput.Warning(String.Format("{0} doesn't exist...", entry.SanitizedInputDirectory), 1);
                    }
                    else
                    {
                        AddDirectories(zip, entry.SanitizedInputDirectory, entry.OutputDirectory, info.Filters);
                    }
                }
                catch (Exception exc)
                {
                    ConsoleOutput.Error("Ignoring: " + exc.Message);
                }
            }
        }

        static void AddDirectories(ZipEntries zip, string inputDirectory, string outputDirectory, List<FilterEntry> filters)
        {
            ConsoleOutput.Message(String.Format("Adding {0}...", inputDirectory), 1);

            string[] files = Directory.GetFiles(inputDirectory, "*.*", SearchOption.TopDirectoryOnly);

            foreach (string file in files)
            {
                try
                {
                    FileInfo fi = new FileInfo(file);

                    bool addFile = !FileHelper.ShouldOmitFile(fi.Name, filters);

                    if (addFile)
                    {
                        // The archive path comes from replacing the root text with the output
                        // directory; for example, root C:\Data with output Data maps C:\Data\x.txt
                        // to Data\x.txt.
                        string path = fi.FullName.Replace(inputDirectory, outputDirectory);
                        zip.AddFile(fi.FullName, path);
                    }
                }
                catch (Exception exc)
                {
                    ConsoleOutput.Error("Ignoring: " + exc.Message);
                }
            }

            // Subdirectories are handled after the files, each inside its own try, so an access
            // error skips only that branch.
            string[] subDirs = Directory.GetDirectories(inputDirectory);

            foreach (string subDir in subDirs)
            {
                try
                {
                    DirectoryInfo di = new DirectoryInfo(subDir);
                    if (!FileHelper.ShouldOmitDirectory(di.FullName, filters))
                    {
                        AddDirectories(zip, di.FullName, outputDirectory + "\\" + di.Name, filters);
                    }
                }
                catch (Exception exc)
                {
                    ConsoleOutput.Error("Ignoring: " + exc.Message);
                }
            }
        }

        /// <summary>
        /// A case-sensitive suffix test on the file name: OmitFile ".tmp" omits a.tmp but not
        /// a.TMP. Filters whose OmitFile is empty are ignored.
        /// </summary>
        static bool ShouldOmitFile(string filename, List<FilterEntry> filters)
        {
            return filters.Where(x => !String.IsNullOrEmpty(x.OmitFile)).Any(x => filename.EndsWith(x.OmitFile));
        }

        /// <summary>
        /// Exact string equality with the expanded full path, so different casing or a trailing
        /// separator prevents a match.
        /// </summary>
        static bool ShouldOmitDirectory(string dir, List<FilterEntry> filters)
        {
            return filters.Where(x => !String.IsNullOrEmpty(x.OmitDirectory)).Any(x => dir == x.SanitizedOmitDirectory);
        }
    }
}
