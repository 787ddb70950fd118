/*
 * Runs package creation. Run calls CreatePackage on a separate thread and waits for it, then,
 * unless silent is set, shows a topmost message box reporting success or failure. CreatePackage
 * loads the setup XML, resolves the archive path, and gathers system info, registry dumps, files
 * and directories into ZipEntries. It then compresses them into an encrypted 7-Zip archive and
 * disposes every collected stream, whether or not it succeeded. Any exception is printed and turns
 * into a false result.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Microsoft.VisualBasic.Devices;
using SupportPackage.DataTypes;
using SupportPackage.ExtensionMethods;
using SupportPackage.Helpers;
using System.Threading;
using System.Windows.Forms;


namespace SupportPackage
{
    internal static class MakePackage
    {
        const string RegistryFile32 = "Registry32.ini";
        const string RegistryFile64 = "Registry64.ini";
        const string SystemInfoFile = "SystemInfo.txt";

        public static bool Run(CommandLineArguments arguments)
        {
            bool  result = true;

            // The thread is joined straight away, so the value the lambda writes to result is
            // visible when it is read below.
            Thread thread = new Thread(() => { result = CreatePackage(arguments.SetupFile, arguments.OutputFile); });
            thread.Start();
            thread.Join();

            if (!arguments.Silent)
            {
                if (result)
                {
                    // A hidden topmost form owns the message box, so the box appears above other
                    // windows.
                    using (var form = new Form { TopMost = true })
                    {
                        // The replacement collapses doubled backslashes in the path shown to the
                        // user.
                        MessageBox.Show(form, "Exporting Service Package succeeded." + "\n\nService Package can be found here:\n" + arguments.OutputFile.Replace(@"\\", @"\"), "Success", MessageBoxButtons.OK);
                    }
                }
                else
                {
                    using (var form = new Form { TopMost = true })
                    {
                        MessageBox.Show(form, "Exporting Service Package failed.\n\n" + arguments.OutputFile.Replace(@"\\", @"\"), "Error", MessageBoxButtons.OK);
                    }
                }
            }
            return result;
            
        }

        private static bool CreatePackage(string setupFile, string outputFile)
        {
            var zip = new ZipEntries();
            try
            {
                PackageInfo info = PackageInfo.Create(setupFile);
                if (info == null) return false;

                // An output path given on the command line overrides the ZipFile from the setup
                // file; in either case, environment variables are then expanded.
                if (!String.IsNullOrEmpty(outputFile))
                    info.ZipFile = outputFile;

                info.ZipFile = Environment.ExpandEnvironmentVariables(info.ZipFile);
                // Any existing archive at the target path is deleted before content is gathered.
                if (File.Exists(info.ZipFile))
                    File.Delete(info.ZipFile);

                FillEntries(zip, info);
                ConsoleOutput.Message("Compressing...", 0);
                Compress(zip, info);
                ConsoleOutput.Message("DONE", 0);
            }

            catch (Exception ex)
            {
                ConsoleOutput.Error(ex.ToString());
                return false;
            }
            finally
            {
                // Streams are disposed even after a failure, because AddFile keeps each source
                // file open until this point.
                foreach (var entry in zip.Dictionary.Values)
                    entry.Stream.Dispose();
            }

            return true;
        }

        private static void FillEntries(ZipEntries zip, PackageInfo info)
        {
            ConsoleOutput.Message("Adding System Info...", 0);
            zip.AddEntry(SystemInfoFile, SystemInfoHelper.Create());

            ConsoleOutput.Message("Adding 32bit Registry Info...", 0);
            // The registry is read in both views because 32-bit and 64-bit processes see different
            // parts of it; the 64-bit pass runs only on a 64-bit OS.
            string entry32 = RegistryInfoHelper.Create(info, RegistryView.Registry32);
            if (!String.IsNullOrEmpty(entry32))
                zip.AddEntry(RegistryFile32, entry32);

            if (Environment.Is64BitOperatingSystem)
            {
                ConsoleOutput.Message("Adding 64bit Registry Info...", 0);
                string entry64 = RegistryInfoHelper.Create(info, RegistryView.Registry64);
                if (!String.IsNullOrEmpty(entry64))
                    zip.AddEntry(RegistryFile64, entry64);
            }

            ConsoleOutput.Message("Adding Files...", 0);
            FileHelper.AddFiles(zip, info);

            ConsoleOutput.Message("Adding Directories...", 0);
            FileHelper.AddDirectories(zip, info);
        }

        private static void Compress(ZipEntries zip, PackageInfo info)
        {
            // AES-256 is the encryption method, and the "he" parameter set to on asks 7-Zip to
            // encrypt the archive headers, so file names are hidden as well.
            var compressor = new SharpSevenZip.SharpSevenZipCompressor()
            {
                ArchiveFormat = SharpSevenZip.OutArchiveFormat.SevenZip,
                CompressionLevel = (SharpSevenZip.CompressionLevel)info.CompressionLevel,
                ZipEncryptionMethod = SharpSevenZip.ZipEncryptionMethod.Aes256,
            };
            // The native library path must be set before CompressStreamDictionary runs.
            SharpSevenZip.SharpSevenZipBase.SetLibraryPath(SevenZipPath());
            compressor.CustomParameters.Add("he", "on");
            compressor.CompressStreamDictionary(zip.Dictionary, info.ZipFile, "<archive-password>");
        }

        public static string SevenZipPath()
        {
            // 7z.dll is expected beside the executable; for C:\App\SupportPackage.exe this gives
            // C:\App\7z.dll. The process bitness is logged because a native DLL must match it.
            var path = Application.ExecutablePath;
            string sevenZipPath = System.IO.Path.Combine(Directory.GetParent(path ?? "")?.FullName ?? "", "7z.dll");
            ConsoleOutput.Message("sevenZipPath: " + sevenZipPath, 0);
            ConsoleOutput.Message($"Environment.Is64BitProcess: {Environment.Is64BitProcess}", 0);
            return sevenZipPath;
        }
    }
}
