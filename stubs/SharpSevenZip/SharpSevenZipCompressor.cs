// Stand-in for SharpSevenZipBase and SharpSevenZipCompressor of the NuGet package SharpSevenZip,
// which drive the Windows 7z.dll. This one writes the archive with the 7-Zip program `7zz`
// (Debian package 7zip) instead.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace SharpSevenZip
{
    public abstract class SharpSevenZipBase
    {
        /// <summary>
        /// The path of 7z.dll. It is only kept here, because `7zz` does the work of the library.
        /// </summary>
        protected static string LibraryPath { get; private set; }

        public static void SetLibraryPath(string libraryPath)
        {
            LibraryPath = libraryPath;
        }
    }

    public class SharpSevenZipCompressor : SharpSevenZipBase
    {
        // The -mx level of 7zz for each CompressionLevel.
        static readonly int[] Levels = { 0, 1, 3, 5, 7, 9 };

        public OutArchiveFormat ArchiveFormat { get; set; } = OutArchiveFormat.SevenZip;
        public CompressionLevel CompressionLevel { get; set; } = CompressionLevel.Normal;
        public ZipEncryptionMethod ZipEncryptionMethod { get; set; } = ZipEncryptionMethod.Aes256;

        /// <summary>
        /// Passed to 7zz as -m{key}={value}, e.g. "he" = "on" for header encryption.
        /// </summary>
        public Dictionary<string, string> CustomParameters { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Keys are the entry paths in the archive; a backslash separates folders. Each entry is
        /// written to a staging folder with its last write time, which 7zz stores. Linux file
        /// systems cannot hold a set creation time, and 7zz's own reading changes the access
        /// time, so these two are not kept.
        /// </summary>
        public void CompressStreamDictionary(IDictionary<string, StreamWithAttributes> streamDictionary, string archiveName, string password)
        {
            string staging = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                var names = new List<string>();
                foreach (var entry in streamDictionary)
                {
                    string name = entry.Key.Replace('\\', '/').TrimStart('/');
                    string file = Path.Combine(staging, name);
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    using (var output = File.Create(file))
                        entry.Value.Stream.CopyTo(output);
                    if (entry.Value.LastWriteTime.HasValue)
                        File.SetLastWriteTimeUtc(file, entry.Value.LastWriteTime.Value);
                    names.Add(name);
                }
                string list = Path.Combine(staging, ".list");
                File.WriteAllLines(list, names, new UTF8Encoding(false));

                string arguments = String.Format("a -t7z -mx={0} -scsUTF-8 -bso0 -bsp0{1}{2} \"{3}\" \"@{4}\"",
                    Levels[(int)CompressionLevel],
                    String.IsNullOrEmpty(password) ? "" : " \"-p" + password + "\"",
                    String.Concat(CustomParameters.Select(p => " -m" + p.Key + "=" + p.Value)),
                    Path.GetFullPath(archiveName), list);
                Run(staging, arguments);
            }
            finally
            {
                if (Directory.Exists(staging))
                    Directory.Delete(staging, true);
            }
        }

        static void Run(string workingDirectory, string arguments)
        {
            var info = new ProcessStartInfo("7zz", arguments)
            {
                WorkingDirectory = workingDirectory,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardError = true,
            };
            using (var process = Process.Start(info))
            {
                process.StandardInput.Close();
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new IOException("7zz failed with exit code " + process.ExitCode + ": " + error.Trim());
            }
        }
    }
}
