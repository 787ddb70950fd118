/*
 * Static helpers wrap common file and folder operations (create, delete, recycle, move, copy, free
 * space, drive type and access checks) so that each returns a flag or value instead of throwing.
 * Most methods follow one pattern: log the call, reject null or empty paths, check existence, then
 * run one framework call inside a try/catch that logs the exception message and returns false or
 * 0. Composite operations build on the single ones: CleanFolder calls RemoveFolder then
 * CreateFolder, MoveOrCopyFolder falls back to CopyFolder, and the recursive and bulk deletions
 * and copies call DeleteFile, RemoveFolder or CopyFile per entry. No state is shared between
 * calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CtxLog;
using TELSALIA.Logic.IO.PInvoke.Kernel32;
using Microsoft.VisualBasic.FileIO;
using SearchOption = System.IO.SearchOption;

namespace TELSALIA.Logic.IO.FileSystem
{
    public static class FileUtility
    {
        public const string DCIM = "DCIM";
        public const string EMAIL = "EMAIL";

        /// <summary>
        /// Removal runs first because CreateFolder returns false without doing anything while the
        /// folder still exists; a folder that did not exist is simply created, and both results are
        /// discarded.
        /// </summary>
        public static void CleanFolder(string folder)
        {
            RemoveFolder(folder, true);
            CreateFolder(folder, true);
        }

        /// <summary>
        /// False means "not created", so it is also returned when the folder already exists, not
        /// only on error; the logging flag suppresses every log line, including errors.
        /// </summary>
        public static bool CreateFolder(string folder, bool logging = true)
        {
            if (logging) Log.WriteLine(Log.Level.Debug, "folder: " + folder);
            if (string.IsNullOrEmpty(folder))
            {
                if (logging) Log.WriteLine(Log.Level.Error, "folder IsNullOrEmpty");
                return false;
            }
            if (Directory.Exists(folder))
            {
                if (logging) Log.WriteLine(Log.Level.Debug, "folder (" + folder + ") already exists");
                return false;
            }
            try
            {
                Directory.CreateDirectory(folder);
                return true;
            }
            catch (Exception e)
            {
                if (logging) Log.WriteLine(Log.Level.Error, "Unable to create: " + folder + ", Exception: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// With recursive false, Directory.Delete throws on a non-empty folder, which is caught
        /// here and reported as false.
        /// </summary>
        public static bool RemoveFolder(string folder, bool recursive)
        {
            Log.WriteLine(Log.Level.Debug, "folder: " + (folder ?? "") + ", recursive: " + recursive);
            if (string.IsNullOrEmpty(folder))
            {
                Log.WriteLine(Log.Level.Error, "folder IsNullOrEmpty");
                return false;
            }
            if (!Directory.Exists(folder))
            {
                Log.WriteLine(Log.Level.Information, "folder (" + folder + ") does not exist");
                return false;
            }
            try
            {
                Directory.Delete(folder, recursive);
                return true;
            }
            catch (Exception ex)
            {
                Log.WriteLine(Log.Level.Error, "Unable to remove: " + folder + ", Exception: " + ex.Message);
                return false;
            }
        }

        public static bool DeleteFile(string fullFileName)
        {
            Log.WriteLine(Log.Level.Debug, "fullFileName: " + fullFileName);
            if (string.IsNullOrEmpty(fullFileName))
            {
                Log.WriteLine(Log.Level.Error, "fullFileName IsNullOrEmpty");
                return false;
            }
            if (!File.Exists(fullFileName))
            {
                Log.WriteLine(Log.Level.Information, "fullFileName (" + fullFileName + ") does not exist");
                return false;
            }
            try
            {
                File.Delete(fullFileName);
                return true;
            }
            catch (Exception ex)
            {
                Log.WriteLine(Log.Level.Error, "Unable to delete: " + fullFileName + ", Exception: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Files whose LastWriteTime (local time) is strictly earlier than cutoffDate are deleted;
        /// a file written exactly at the cutoff is kept.
        /// </summary>
        public static bool DeleteOldFiles(string rootPath, DateTime cutoffDate, SearchOption searchOption)
        {
            Log.WriteLine(Log.Level.Debug, "root: " + (rootPath ?? "") + ", cutoffDate: " + cutoffDate);
            try
            {
                var success = true;
                // ToList takes the full list before any deletion starts, so the enumeration never
                // runs over a directory being changed; a missing or null rootPath throws here and
                // is caught below.
                var files = Directory.EnumerateFiles(rootPath, "*", searchOption).Select(x => new FileInfo(x)).Where(x => x.LastWriteTime < cutoffDate).ToList();
                foreach (var file in files)
                {
                    // The non-short-circuit &= still calls DeleteFile after an earlier failure, so
                    // every matching file is attempted and the result is true only if all
                    // deletions succeeded.
                    success &= DeleteFile(file.FullName);
                }
                return success;
            }
            catch (Exception ex)
            {
                Log.WriteLine(Log.Level.Error, "Unable to delete old files from: " + rootPath + ", Exception: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Removes empty subfolders bottom-up but never rootPath itself.
        /// </summary>
        public static bool RemoveEmptyFolders(string rootPath)
        {
            Log.WriteLine(Log.Level.Debug, "rootPath: " + rootPath);
            var success = true;
            foreach (var dir in Directory.GetDirectories(rootPath))
            {
                // Children are processed before the emptiness test so that a folder holding only
                // empty subfolders becomes empty and is removed in the same pass; for example
                // a/b/c with no files removes c, then b.
                success &= RemoveEmptyFolders(dir);
                if (!Directory.EnumerateFileSystemEntries(dir).Any())
                {
                    success &= RemoveFolder(dir, false);
                }
            }
            return success;
        }

        public static bool RecycleFile(string fullFileName)
        {
            Log.WriteLine(Log.Level.Debug, "fullFileName: " + fullFileName);
            if (string.IsNullOrEmpty(fullFileName))
            {
                Log.WriteLine(Log.Level.Error, "fullFileName IsNullOrEmpty");
                return false;
            }
            if (!File.Exists(fullFileName))
            {
                Log.WriteLine(Log.Level.Information, "fullFileName (" + fullFileName + ") does not exist");
                return false;
            }
            try
            {
                // Sends the file to the recycle bin and shows only error dialogs, so this can
                // involve UI.
                Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(fullFileName, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
                File.Delete(fullFileName);
                return true;
            }
            catch (Exception ex)
            {
                Log.WriteLine(Log.Level.Error, "Unable to delete: " + fullFileName + ", Exception: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// A null list is ignored and individual failures are only logged, since the DeleteFile
        /// results are discarded.
        /// </summary>
        public static void DeleteFiles(List<string> fullFilenames)
        {
            if (fullFilenames == null) return;
            foreach (var f in fullFilenames)
            {
                DeleteFile(f);
            }
        }

        public static bool MoveFolder(string source, string target)
        {
            Log.WriteLine(Log.Level.Debug, "source: " + source + ", target: " + target);
            if (string.IsNullOrEmpty(source))
            {
                Log.WriteLine(Log.Level.Error, "source IsNullOrEmpty");
                return false;
            }
            if (string.IsNullOrEmpty(target))
            {
                Log.WriteLine(Log.Level.Error, "target IsNullOrEmpty");
                return false;
            }
            if (!Directory.Exists(source))
            {
                Log.WriteLine(Log.Level.Error, "source (" + source + ") does not exist");
                return false;
            }
            // The comparison is an exact ordinal string match, so paths that differ only in case,
            // separators or a trailing slash are not treated as identical and go on to the move.
            if (source == target)
            {
                Log.WriteLine(Log.Level.Information, "source and target (" + source + ") are identical");
                return true;
            }
            try
            {
                Directory.Move(source, target);
                return true;
            }
            catch (Exception ex)
            {
                Log.WriteLine(Log.Level.Error, "Unable to move: " + source + ", Exception: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// When the move fails and the copy runs instead, the source folder is left in place.
        /// </summary>
        public static bool MoveOrCopyFolder(string source, string target)
        {
            Log.WriteLine(Log.Level.Debug, "source: " + source + ", target: " + target);
            if (MoveFolder(source, target)) return true;
            Log.WriteLine(Log.Level.Warning, "Moving failed, try copying instead, source: " + source + ", target: " + target);
            return CopyFolder(source, target);
        }

        public static bool MoveFile(string source, string target, bool overwrite)
        {
            Log.WriteLine(Log.Level.Debug, "source: " + source + ", target: " + target);
            if (string.IsNullOrEmpty(source))
            {
                Log.WriteLine(Log.Level.Error, "source IsNullOrEmpty");
                return false;
            }
            if (string.IsNullOrEmpty(target))
            {
                Log.WriteLine(Log.Level.Error, "target IsNullOrEmpty");
                return false;
            }
            if (!File.Exists(source))
            {
                Log.WriteLine(Log.Level.Error, "source (" + source + ") does not exist");
                return false;
            }
            if (source == target)
            {
                Log.WriteLine(Log.Level.Information, "source and target (" + source + ") are identical");
                return true;
            }
            try
            {
                // The DeleteFile result is ignored, so a missing target is fine; without overwrite
                // an existing target makes File.Move throw, which ends in false.
                if (overwrite) DeleteFile(target);
                File.Move(source, target);
                return true;
            }
            catch (Exception ex)
            {
                Log.WriteLine(Log.Level.Error, "Unable to move: " + source + " to " + target + ", Exception: " + ex.Message);
                return false;
            }
        }

        public static bool CopyFolder(string source, string target)
        {
            Log.WriteLine(Log.Level.Debug, "source: " + source + ", target: " + target);
            if (string.IsNullOrEmpty(source))
            {
                Log.WriteLine(Log.Level.Error, "source IsNullOrEmpty");
                return false;
            }
            if (string.IsNullOrEmpty(target))
            {
                Log.WriteLine(Log.Level.Error, "target IsNullOrEmpty");
                return false;
            }
            if (!Directory.Exists(source))
            {
                Log.WriteLine(Log.Level.Error, "source (" + source + ") does not exist");
                return false;
            }
            if (source == target)
            {
                Log.WriteLine(Log.Level.Information, "source and target (" + source + ") are identical");
                return true;
            }
            try
            {
                var result = true;
                // CreateDirectory does nothing if the target already exists, so copying into an
                // existing folder merges into it and overwrites same-named files.
                Directory.CreateDirectory(target);
                // Subfolders are copied recursively before the files of this level; each failure
                // clears result but the remaining entries are still copied.
                foreach (var sourceSubFolder in Directory.GetDirectories(source))
                {
                    var folderName = Path.GetFileName(sourceSubFolder);
                    // Rebuilds the subfolder path from its name, giving the same path
                    // GetDirectories returned.
                    var sourceFolderPath = Path.Combine(source, folderName);
                    var targetFolderPath = Path.Combine(target, folderName);
                    result &= CopyFolder(sourceFolderPath, targetFolderPath);
                }
                foreach (var sourceFile in Directory.GetFiles(source))
                {
                    result &= CopyFile(sourceFile, Path.Combine(target, Path.GetFileName(sourceFile)), true);
                }
                return result;
            }
            catch (Exception ex)
            {
                Log.WriteLine(Log.Level.Error, "Unable to copy: " + source + ", Exception: " + ex.Message);
                return false;
            }
        }

        public static bool CopyFile(string source, string target, bool overwrite)
        {
            Log.WriteLine(Log.Level.Debug, "source: " + source + ", target: " + target);
            if (string.IsNullOrEmpty(source))
            {
                Log.WriteLine(Log.Level.Error, "source IsNullOrEmpty");
                return false;
            }
            if (string.IsNullOrEmpty(target))
            {
                Log.WriteLine(Log.Level.Error, "target IsNullOrEmpty");
                return false;
            }
            if (!File.Exists(source))
            {
                Log.WriteLine(Log.Level.Error, "source (" + source + ") does not exist");
                return false;
            }
            if (source == target)
            {
                Log.WriteLine(Log.Level.Information, "source and target (" + source + ") are identical");
                return true;
            }
            try
            {
                File.Copy(source, target, overwrite);
                return true;
            }
            catch (Exception e)
            {
                Log.WriteLine(Log.Level.Error, "Unable to copy: " + source + ", Exception: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns 0 for empty or invalid paths and on any exception, so 0 cannot be told apart
        /// from a full drive.
        /// </summary>
        public static long FreeSpace(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                Log.WriteLine(Log.Level.Error, "path IsNullOrEmpty");
                return 0;
            }
            // A path that starts with a letter is treated as a drive path, one that starts with a
            // backslash (such as a UNC share) goes to the native call, and anything else is
            // rejected.
            if (!char.IsLetter(path[0]))
            {
                if (path[0].Equals('\\'))
                {
                    // network drive
                    return (long)NativeMethods.GetDiskFreeSpaceEx(path);
                }
                Log.WriteLine(Log.Level.Error, "path (" + path + ") has invalid first char");
                return 0;
            }
            try
            {
                // DriveInfo uses the drive letter of the path, so "D:\data" reports the free space
                // of drive D.
                var drive = new DriveInfo(path);
                return drive.AvailableFreeSpace;
            }
            catch (Exception e)
            {
                Log.WriteLine(Log.Level.Warning, "Exception: " + e.Message);
                return 0;
            }
        }

        public static bool IsCdDvdDrive(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                Log.WriteLine(Log.Level.Error, "path IsNullOrEmpty");
                return false;
            }
            if (!char.IsLetter(path[0]))
            {
                Log.WriteLine(Log.Level.Error, "path (" + path + ") has invalid first char");
                return false;
            }
            DriveInfo drive;
            try
            {
                drive = new DriveInfo(path);
            }
            catch (Exception e)
            {
                Log.WriteLine(Log.Level.Warning, "Exception: " + e.Message);
                return false;
            }
            // Only CDRom yields true; the default branch catches DriveType values not listed here.
            switch (drive.DriveType)
            {
                case DriveType.CDRom:
                    return true;
                case DriveType.Unknown:
                case DriveType.NoRootDirectory:
                case DriveType.Removable:
                case DriveType.Fixed:
                case DriveType.Network:
                case DriveType.Ram:
                    return false;
                default:
                    Log.WriteLine(Log.Level.Error, "Unknown DriveType (" + drive.DriveType + ")");
                    return false;
            }
        }

        /// <summary>
        /// Checks only the colon placement and the framework's invalid path characters, not whether
        /// the path exists.
        /// </summary>
        public static bool IsLegalFileName(string filename)
        {
            if (filename == null)
            {
                Log.WriteLine(Log.Level.Error, "filename == null");
                return false;
            }
            // ":" is not allowed in the filename except on 2nd position (absolute path) 
            if (filename.StartsWith(":", StringComparison.InvariantCulture) ||
                (filename.Contains(":") && filename.IndexOf(":", StringComparison.InvariantCulture) != 1) ||
                (filename.Contains(":") && filename.LastIndexOf(":", StringComparison.InvariantCulture) != 1))
            {
                return false;
            }

            if (filename.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false when the check does not finish within timeout milliseconds (default 1000);
        /// the background task is left running in that case.
        /// </summary>
        public static bool DirectoryExists(string path, int timeout = 1000)
        {
            var task = Task<bool>.Factory.StartNew(() => Directory.Exists(path));
            var success = task.Wait(timeout);
            return success && task.Result;
        }

        public static bool FileExists(String fullFileName)
        {
            // Whitespace-only names return false without touching the file system.
            if (string.IsNullOrWhiteSpace(fullFileName)) return false;
            return File.Exists(fullFileName);
        }

        /// <summary>
        /// Tests access by creating and deleting an empty temporary file with a GUID name and a
        /// ".ctx" extension; any failure in either step gives false, and a failed delete leaves the
        /// file behind.
        /// </summary>
        public static bool DirectoryHasReadWriteAccess(string path)
        {
            try
            {
                string temp = Path.Combine(path, Guid.NewGuid() + ".ctx");
                using (File.Create(temp))
                { }
                File.Delete(temp);
                return true;
            }
            catch (Exception e)
            {
                Log.WriteLine(Log.Level.Warning, "Exception: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// A missing directory returns silently, and failures on single files are only logged.
        /// </summary>
        public static void DeleteFiles(string directory, string searchPattern, SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            var dir = new DirectoryInfo(directory);
            if (!dir.Exists)
                return;
            var files = dir.GetFiles(searchPattern, searchOption);

            foreach (var file in files)
            {
                DeleteFile(file.FullName);
            }
        }
    }
}
