/*
 * Drives the SupportPackage.exe command-line tool end to end under mono and checks the 7-Zip
 * archive it writes and the log it leaves behind. Each test instance creates a random temp folder
 * and deletes it with all its contents in Dispose. Run points the child's working directory,
 * TMPDIR and SP_WORK at that folder, so setup files can name their inputs through %SP_WORK% and
 * the log is written there. Start launches any program with quoted arguments and closed stdin; Run
 * and SevenZip build on it and return the exit code, and the external 7zz tool then lists and
 * extracts the archive.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using SupportPackage.DataTypes;
using Xunit;

namespace SupportPackage.Tests
{
    /// <summary>
    /// Runs SupportPackage.exe under mono with a temp folder of its own (which also holds
    /// SupportPackage.log) and no display, so a message box would make it fail.
    /// </summary>
    public class ProgramTests : IDisposable
    {
        /// <summary>
        /// Passed to 7zz with -p for listing and extracting. The listing with it must succeed and
        /// the same listing without it must fail, so it has to match what the tool encrypts with.
        /// </summary>
        const string Password = "<archive-password>";
        /// <summary>
        /// A random name under the system temp path, fixed for each test instance because xUnit
        /// builds a new instance for every test.
        /// </summary>
        readonly string work = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public ProgramTests()
        {
            Directory.CreateDirectory(work);
        }

        public void Dispose()
        {
            Directory.Delete(work, true);
        }

        /// <summary>
        /// Reads the whole log on each access, so assertions see everything written so far,
        /// including output from earlier Run calls in the same test.
        /// </summary>
        string Log
        {
            get { return File.ReadAllText(Path.Combine(work, "SupportPackage.log")); }
        }

        /// <summary>
        /// Resolves files copied next to the test assembly, such as the tool itself and its Xml
        /// setup folder.
        /// </summary>
        static string Bin(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
        }

        /// <summary>
        /// Wraps every argument in double quotes and joins them with spaces, so paths that contain
        /// spaces stay one argument. The optional setup callback can change the start info before
        /// launch.
        /// </summary>
        static Process Start(string program, string[] args, Action<ProcessStartInfo> setup = null)
        {
            var info = new ProcessStartInfo(program, String.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            setup?.Invoke(info);
            var process = Process.Start(info);
            // Closing stdin at once gives a child that reads input end of file instead of a wait.
            process.StandardInput.Close();
            return process;
        }

        /// <summary>
        /// The exe path goes to mono as its first argument, followed by the caller's arguments; the
        /// method returns the exit code once the process has ended.
        /// </summary>
        int Run(params string[] args)
        {
            using (var process = Start("mono", new[] { Bin("SupportPackage.exe") }.Concat(args).ToArray(), info =>
            {
                info.WorkingDirectory = work;
                // Mono's Path.GetTempPath reads TMPDIR, so the child's temp files also land in the
                // folder that Dispose deletes.
                info.EnvironmentVariables["TMPDIR"] = work;
                // Setup files in these tests name their inputs as %SP_WORK%/..., and this variable
                // makes those paths point at the work folder.
                info.EnvironmentVariables["SP_WORK"] = work;
                info.EnvironmentVariables.Remove("DISPLAY");
            }))
            {
                // Stderr is drained in the background while stdout is read to the end, so neither
                // pipe fills up and blocks the child; the text itself is discarded.
                process.StandardError.ReadToEndAsync();
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        /// <summary>
        /// Same pattern as Run, but for 7zz with the caller's arguments; stdout comes back through
        /// output.
        /// </summary>
        static int SevenZip(out string output, params string[] args)
        {
            using (var process = Start("7zz", args))
            {
                process.StandardError.ReadToEndAsync();
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        /// <summary>
        /// Creates any missing parent folders under the work folder, writes the relative path
        /// itself as the file's content and returns the full path.
        /// </summary>
        string Write(string relativePath)
        {
            string path = Path.Combine(work, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, relativePath);
            return path;
        }

        [Fact]
        public void MakesEncryptedPackageOfSystemInfoRegistryFilesAndFilteredDirectories()
        {
            // A GUID suffix gives each run its own HKCU key, so runs do not collide; the finally
            // block removes the whole tree.
            string subKey = @"Software\SupportPackageTest" + Guid.NewGuid().ToString("N");
            using (var key = Registry.CurrentUser.CreateSubKey(subKey))
                key.SetValue("Name", "Value");
            try
            {
                // This timestamp is matched later in the archive listing, which shows that the
                // packed file keeps its modification time.
                File.SetLastWriteTime(Write("in/f.txt"), new DateTime(2020, 1, 2, 3, 4, 5));
                Write("dir/keep.txt");
                // Excluded later by the .tmp file filter.
                Write("dir/skip.tmp");
                Write("dir/sub/deep.txt");
                // Excluded later by the directory filter on dir/omit.
                Write("dir/omit/gone.txt");
                // out.7z is created beforehand as a plain text file, so the run has to replace an
                // existing file at the output path.
                string output = Write("out.7z");
                // One entry of each kind plus both kinds of filter. The file is saved as setup.xml
                // in the work folder, which is the child's working directory, so the bare name
                // resolves.
                new PackageInfo
                {
                    FileEntries = { new FileEntry { InputFile = "%SP_WORK%/in/f.txt", OutputDirectory = "Files" } },
                    DirectoryEntries = { new DirectoryEntry { InputDirectory = "%SP_WORK%/dir", OutputDirectory = "Dir" } },
                    RegistryKeyEntries = { new RegistryKeyEntry { Hive = RegistryHive.CurrentUser, SubKey = subKey } },
                    Filters = { new FilterEntry { OmitFile = ".tmp" }, new FilterEntry { OmitDirectory = "%SP_WORK%/dir/omit" } },
                }.Save(Path.Combine(work, "setup.xml"));

                // Arguments are the setup file, the output path and a silent switch; 0 means
                // success.
                Assert.Equal(0, Run("setup.xml", output, "-silent"));

                string listing;
                // -slt prints technical information, with one "Path = " line for each item.
                Assert.Equal(0, SevenZip(out listing, "l", "-slt", "-p" + Password, output));
                // Registry32.ini is always expected and Registry64.ini only on a 64-bit operating
                // system. The .tmp file and the omitted folder must not appear.
                var expected = new[] { "Dir/keep.txt", "Dir/sub/deep.txt", "Files/f.txt", "Registry32.ini", "SystemInfo.txt" }
                    .Concat(Environment.Is64BitOperatingSystem ? new[] { "Registry64.ini" } : new string[0]);
                // In -slt output the first "Path = " line names the archive itself, so Skip(1)
                // leaves only the entries.
                var entries = Regex.Matches(listing, "^Path = (.*)$", RegexOptions.Multiline).Cast<Match>().Skip(1).Select(m => m.Groups[1].Value);
                // Both sides are sorted, so the check ignores the order inside the archive.
                Assert.Equal(expected.OrderBy(e => e), entries.OrderBy(e => e));
                // Spans the entry's block of lines down to its Modified line, tying the stored
                // time to Files/f.txt and not to some other entry.
                Assert.Matches(@"Path = Files/f.txt(\n.+)*\nModified = 2020-01-02 03:04:05", listing);

                string registry;
                // e -so extracts the single entry to stdout. Its exit code is not checked, only
                // the content.
                SevenZip(out registry, "e", "-so", "-p" + Password, output, "Registry32.ini");
                Assert.Contains("Name = Value", registry);

                // Listing without -p can only fail when the archive's header is encrypted as well,
                // not just the file data.
                Assert.NotEqual(0, SevenZip(out listing, "l", output));
                Assert.Contains("Output to " + output, Log);
                Assert.Contains("DONE", Log);
            }
            finally
            {
                // Runs even when an assertion fails, so the test key never stays in HKCU.
                Registry.CurrentUser.DeleteSubKeyTree(subKey);
            }
        }

        /// <summary>
        /// Runs each shipped setup from the Xml folder, whose inputs do not exist on the test
        /// machine. The run must still succeed, write the archive and log each missing path. The
        /// two cases use different spellings of the silent switch.
        /// </summary>
        [Theory]
        [InlineData("SupportPackage_Belmetor.xml", "/S")]
        [InlineData("DiagnosticsPackage_Belmetor.xml", "-Silent")]
        public void ShippedSetupWithMissingInputsStillMakesPackageSilently(string setup, string silent)
        {
            string output = Path.Combine(work, "out.7z");

            Assert.Equal(0, Run(Bin(Path.Combine("Xml", setup)), output, silent));

            Assert.True(File.Exists(output));
            // The backslashes show that the log keeps the Windows-style paths from the setup file
            // even under mono.
            Assert.Contains(@"\Scan.log doesn't exist...", Log);
            Assert.Contains(@"\Belmetor\Scan\Service doesn't exist...", Log);
        }

        /// <summary>
        /// Neither bad call may create an archive. Exit codes are not checked here, only the log
        /// messages.
        /// </summary>
        [Fact]
        public void BadCommandLineLogsErrorAndMakesNoArchive()
        {
            // Only one of the required arguments is given.
            Run("setup.xml");
            Assert.Contains("ERROR: Invalid number of arguments.", Log);

            Run("missing.xml", "out.7z", "-s");
            Assert.Contains("ERROR: Setup file doesn't exist.", Log);

            // Searches the work folder for any *.7z file left by either run.
            Assert.Empty(Directory.GetFiles(work, "*.7z"));
        }

        [Fact]
        public void PackingFailureEndsWithMinusOne()
        {
            // An empty PackageInfo is enough to pass the setup check. The output path below lies
            // under an existing regular file, so its folder cannot be created and packing fails.
            new PackageInfo().Save(Path.Combine(work, "setup.xml"));

            // Exit code -1 reads as 255 on Linux.
            Assert.Equal(255, Run("setup.xml", Path.Combine(Write("file"), "out.7z"), "-s"));
            // The failure also shows up in the log, not only in the exit code.
            Assert.Contains("MakePackage error", Log);
        }
    }
}
