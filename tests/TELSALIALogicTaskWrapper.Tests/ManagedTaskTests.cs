/*
 * Drives the ManagedTask wrapper around the native task engine across its whole surface: opening
 * and closing, scanner and printer commands, memory transfers, documents and pages, image
 * detection, properties and error texts. The constructor opens the engine on a fresh temp folder,
 * where the engine writes Task.log, and Dispose closes it and deletes the folder. LogLines counts
 * lines of that log to show which native calls really happened. Options turns
 * TransferOptions.Default into a 100 by 50 scan at 300 dpi, with output and memory cache files in
 * the same folder. Calls return a CtxResult, often paired with a value, which the tests check with
 * IsOK, IsError or a category helper.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using Ctx.Errors;
using TELSALIA.Logic.TaskWrapper;
using TELSALIA.Logic.TaskWrapper.ExtensionMethods;
using TELSALIA.Logic.TaskWrapper.File;
using TELSALIA.Logic.TaskWrapper.ImageTransfer;
using TELSALIA.Logic.TaskWrapper.Memory;
using TELSALIA.Logic.TaskWrapper.PInvoke.Types;
using TELSALIA.Logic.TaskWrapper.Printer;
using TELSALIA.Logic.TaskWrapper.Scanner;
using TELSALIA.Logic.TaskWrapper.TaskEngine;
using Xunit;

// The engine keeps one state per process, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TELSALIALogicTaskWrapper.Tests
{
    /// <summary>
    /// Each test gets an engine opened on its own log folder; it is closed afterwards.
    /// </summary>
    public class ManagedTaskTests : IDisposable
    {
        /// <summary>
        /// The code every call returns when the engine library cannot be used; GetPropertyValue
        /// also returns it for a type mismatch.
        /// </summary>
        private static readonly CtxResult PassThrough = CtxLogicErrors.CreateCtxResult(CtxLogicErrors.CtxLogicErrorValue.ERROR_PASS_THROUGH);

        private readonly string dir = Path.Combine(Path.GetTempPath(), "TaskWrapperTests" + Guid.NewGuid().ToString("N"));
        private readonly ManagedTask task = new ManagedTask();

        public ManagedTaskTests()
        {
            Directory.CreateDirectory(dir);
            // Initialize returns a task, and .Result blocks because a constructor cannot await.
            Assert.True(task.Initialize(dir, DriverSetup.Scanner).Result.IsOK());
        }

        public void Dispose()
        {
            task.Dispose();
            Directory.Delete(dir, true);
        }

        private TransferOptions Options(TransferSourceType source, TransferTargetType target)
        {
            // Sets only source, target, scan size, resolution and the two file paths; every other
            // field keeps its default value.
            var options = TransferOptions.Default;
            options.sourceOptions.source = source;
            options.sourceOptions.scannerOptions.width = 100;
            options.sourceOptions.scannerOptions.length = 50;
            options.sourceOptions.scannerOptions.xDpi = 300;
            options.targetOptions.target = target;
            options.targetOptions.outputPath = Path.Combine(dir, "out.tif");
            options.memoryWriterOptions.cachePath = Path.Combine(dir, "memory.dat");
            return options;
        }

        private string MemorySize()
        {
            // Reports the size of the image held in engine memory as width x length, for example
            // 100x50 after one scan and 0x0 when memory is empty.
            task.GetMemoryDataSize(out int width, out int length);
            return width + "x" + length;
        }

        private int LogLines(string text)
        {
            // Counts lines that start with the given text, so each engine call recorded in the log
            // can be counted.
            return File.ReadAllLines(Path.Combine(dir, "Task.log")).Count(line => line.StartsWith(text));
        }

        [Fact]
        public async Task InitializeOpensOnceAndDisposeClosesOnce()
        {
            // A later call is answered by the wrapper: the missing folder would make the engine fail.
            Assert.True((await task.Initialize(Path.Combine(dir, "missing"), DriverSetup.Scanner)).IsOK());
            // The single OpenLibrary line comes from the constructor, so the second call never
            // reached the engine.
            Assert.Equal(1, LogLines("OpenLibrary"));

            task.Dispose();
            // The second Dispose does nothing more: only one CloseLibrary line is logged.
            task.Dispose();
            Assert.Equal(1, LogLines("CloseLibrary"));
        }

        [Fact]
        public async Task FailedInitializeLeavesTheEngineClosedSoALaterCallOpensIt()
        {
            using (var other = new ManagedTask())
            {
                // The missing folder makes the engine fail to open, and the wrapper stays
                // uninitialized, so the retry below goes to the engine again.
                var result = await other.Initialize(Path.Combine(dir, "missing"), DriverSetup.Scanner);
                Assert.True(result.IsError);
                Assert.False(other.Initialized);

                Assert.True((await other.Initialize(dir, DriverSetup.Scanner)).IsOK());
                Assert.True(other.Initialized);
                Assert.Equal(2, LogLines("OpenLibrary"));
            }
        }

        [Fact]
        public async Task GetErrorTextGivesEnglishAndLocalizedTextCutToTheLength()
        {
            // SaveMemory on empty memory fails, which gives a known code to look up.
            var result = await task.SaveMemory();

            var texts = task.GetErrorText(result.Code);
            // Both texts start with module-value; the localized one is German here.
            Assert.Equal("60-3: The memory holds no image.", texts.English);
            Assert.Equal("60-3: Der Speicher enthält kein Bild.", texts.Localized);
            // A maximum length of 5 yields four characters, as with the ICC description below, so
            // the limit counts one place beyond the visible text.
            Assert.Equal("60-3", task.GetErrorText(result.Code, 5).English);
        }

        [Fact]
        public async Task ScannerCommandsReachTheScannerOnlyWhileTheEngineIsOpen()
        {
            Assert.True((await task.SendScannerCommand(ScannerCommandType.Reopen)).IsOK());
            // The command type is followed by up to four integer arguments.
            Assert.True((await task.SendScannerCommand(ScannerCommandType.MoveTable, (int)TableMoveType.ToLeft, 100)).IsOK());
            Assert.True((await task.SendScannerCommand(ScannerCommandType.MoveBridge, (int)BridgeMoveType.ToPosition, 1, 2, 3)).IsOK());
            // The command is logged as its number followed by four arguments: MoveBridge shows up
            // as 2 and ToPosition as 0, followed by 1 2 3.
            Assert.Equal(1, LogLines("SendScannerCommand 2 0 1 2 3"));
            // 99 is not a valid table move, so the command fails.
            Assert.True((await task.SendScannerCommand(ScannerCommandType.MoveTable, 99)).IsError);

            task.Dispose();
            // Once the engine is closed, calls report a communication error instead of reaching
            // it.
            Assert.True((await task.SendScannerCommand(ScannerCommandType.Reopen)).IsCommunicationError());
        }

        [Fact]
        public async Task PrintersAndTheirQueue()
        {
            // With no printer added yet, the test page fails.
            Assert.True((await task.SendPrinterCommand(PrinterCommandType.PrintTestPage)).IsError);
            Assert.True((await task.AddPrinter(false, "127.0.0.1")).IsOK());
            Assert.True((await task.AddPrinter(true, "")).IsOK());

            var found = await task.DiscoverNetworkPrinters();
            Assert.True(found.Item1.IsOK());
            // Discovery lists only the printer added by address, named after that address.
            Assert.Equal(new[] { "Printer at 127.0.0.1" }, found.Item2.Select(item => item.name));
            // The name lookup answers for any address, not only for added printers.
            Assert.Equal("Printer at 127.0.0.2", (await task.GetNetworkPrinterName("127.0.0.2")).Item2);

            Assert.True((await task.SendPrinterCommand(PrinterCommandType.PrintTestPage)).IsOK());
            Assert.True((await task.Transfer(Options(TransferSourceType.Scanner, TransferTargetType.Printer))).IsOK());
            var queue = await task.GetPrinterQueue();
            // Two jobs: the test page and the scan sent to the printer, with the test page first.
            Assert.Equal(2, queue.Item2.count);
            Assert.Equal("Test page", queue.Item2.items[0].documentName);

            Assert.True((await task.CancelPrintJob(queue.Item2.items[0].jobId)).IsOK());
            // A job cannot be cancelled twice, and the queue drops to one job.
            Assert.True((await task.CancelPrintJob(queue.Item2.items[0].jobId)).IsError);
            Assert.Equal(1, (await task.GetPrinterQueue()).Item2.count);

            Assert.True((await task.RemovePrinter("Printer at 127.0.0.1")).IsOK());
            // Removing the same printer a second time fails, and discovery then finds none.
            Assert.True((await task.RemovePrinter("Printer at 127.0.0.1")).IsError);
            Assert.Empty((await task.DiscoverNetworkPrinters()).Item2);

            Assert.True((await task.CleanupUsbPrinters()).Item2);
            // The first cleanup reports true and a second one right after reports false.
            Assert.False((await task.CleanupUsbPrinters()).Item2);
        }

        [Fact]
        public async Task MemoryIsSavedClearedAndLoaded()
        {
            // The scan fills memory with the 100 by 50 image from Options; GetLastImportImageSize
            // reports the same width.
            Assert.True((await task.Transfer(Options(TransferSourceType.Scanner, TransferTargetType.Memory))).IsOK());
            Assert.Equal("100x50", MemorySize());
            task.GetLastImportImageSize(out int width, out int length);
            Assert.Equal(100, width);

            // SaveMemory writes to the cachePath from Options. Clearing brings memory to 0x0, and
            // loading that same file restores the image.
            Assert.True((await task.SaveMemory()).IsOK());
            Assert.True((await task.ClearMemory()).IsOK());
            Assert.Equal("0x0", MemorySize());

            Assert.True((await task.LoadMemory(new MemoryWriterOptions { cachePath = Path.Combine(dir, "memory.dat") })).IsOK());
            Assert.Equal("100x50", MemorySize());
            // A cache file that does not exist fails to load.
            Assert.True((await task.LoadMemory(new MemoryWriterOptions { cachePath = Path.Combine(dir, "none.dat") })).IsError);
        }

        [Fact]
        public async Task PagesMakeADocumentThatCanBeReadBack()
        {
            // With no document or page open, both closes fail.
            Assert.True((await task.ClosePage(false)).IsError);
            Assert.True((await task.CloseDocument(false)).IsError);
            await task.Transfer(Options(TransferSourceType.Scanner, TransferTargetType.Memory));

            var toFile = Options(TransferSourceType.Memory, TransferTargetType.File);
            toFile.targetOptions.format = DocumentFormatType.Pdf;
            // A transfer from memory to file opens a PDF document with one page open.
            Assert.True((await task.Transfer(toFile)).IsOK());
            Assert.True(task.IsDocumentOpen);
            Assert.True(task.IsPageOpen);
            Assert.True((await task.ClosePage(false)).IsOK());
            Assert.Equal(1, task.PageCount);
            await task.Transfer(toFile);
            // Closing with true drops the second page, so the count stays at 1.
            Assert.True((await task.ClosePage(true)).IsOK());
            Assert.Equal(1, task.PageCount);
            Assert.False(task.IsPageOpen);

            // After the document is closed, its saved image size and then the file's own info can
            // be read.
            Assert.True((await task.CloseDocument(false)).IsOK());
            Assert.False(task.IsDocumentOpen);
            task.GetLastSavedImageSize(out int width, out int length);
            Assert.Equal("100x50", width + "x" + length);

            var info = await task.GetFileDocumentInfo(toFile.targetOptions.outputPath);
            Assert.True(info.Item1.IsOK());
            Assert.Equal(DocumentFormatType.Pdf, info.Item2.format);
            Assert.Equal(1, info.Item2.pageCount);
            // The resolution is the 300 dpi xDpi set in Options.
            Assert.Equal(300, info.Item2.pages[0].resolution);
            Assert.Equal(ColorDepthType.Color, info.Item2.pages[0].colorDepth);

            var missing = await task.GetFileDocumentInfo(Path.Combine(dir, "none.tif"));
            Assert.True(missing.Item1.IsError);
            // Even on failure the pages array has its full fixed length of MaxPages.
            Assert.Equal(FileDocumentInfo.MaxPages, missing.Item2.pages.Length);
        }

        [Fact]
        public async Task AFailedTransferLogsTheEngineText()
        {
            // Memory is still empty, so transferring from it fails with 60-3.
            var result = await task.Transfer(Options(TransferSourceType.Memory, TransferTargetType.File));

            Assert.Equal("60-3", result.Module + "-" + result.Value);
            // The engine's error text also reaches the shared log, and no document stays open.
            Assert.Contains("ImageTransferResult.errorText: 60-3: The memory holds no image.", File.ReadAllText(CtxLog.Log.FileName));
            Assert.False(task.IsDocumentOpen);
        }

        [Fact]
        public async Task StitchWizardJoinsScansUntilItIsCancelled()
        {
            var scan = Options(TransferSourceType.Scanner, TransferTargetType.Memory);
            // Each wizard transfer places a 100-wide scan beside the previous one, so two scans
            // give 200x50.
            Assert.True((await task.StitchWizardTransfer(scan)).IsOK());
            Assert.True((await task.StitchWizardTransfer(scan)).IsOK());
            Assert.Equal("200x50", MemorySize());

            // Cancel, stop and close run in that order; closing with true empties memory back to
            // 0x0.
            Assert.True((await task.Cancel()).IsOK());
            Assert.True((await task.StopTransfer()).IsOK());
            Assert.True((await task.CloseStitchWizard(true)).IsOK());
            Assert.Equal("0x0", MemorySize());
        }

        [Fact]
        public async Task IccDescriptionIsCutToTheLength()
        {
            var profile = Path.Combine(dir, "test.icc");
            // The profile is built in memory by IccProfile below.
            File.WriteAllBytes(profile, IccProfile("Test profile"));

            Assert.Equal("Test profile", (await task.GetIccDescription(profile)).Item2);
            // A maximum length of 5 keeps "Test" out of "Test profile".
            Assert.Equal("Test", (await task.GetIccDescription(profile, 5)).Item2);
            var missing = await task.GetIccDescription(Path.Combine(dir, "none.icc"));
            Assert.True(missing.Item1.IsError);
            // A missing file gives an error and empty text.
            Assert.Equal("", missing.Item2);
        }

        /// <summary>
        /// A version 2 profile with nothing but its description tag.
        /// </summary>
        private static byte[] IccProfile(string description)
        {
            // Big-endian ICC layout: a 128-byte header, a tag count, one 12-byte tag entry
            // pointing at offset 144, then a desc tag with its type signature, reserved bytes, the
            // ASCII count and the text. For "Test profile" the text takes 13 bytes with its NUL,
            // so the file is 144 + 12 + 13 = 169 bytes.
            var text = Encoding.ASCII.GetBytes(description + "\0");
            var data = new byte[144 + 12 + text.Length];
            // Writes a 32-bit value most significant byte first, as ICC requires.
            Action<int, int> be32 = (at, value) => { for (int i = 0; i < 4; i++) data[at + i] = (byte)(value >> (24 - 8 * i)); };
            be32(0, data.Length);
            // The header's version field, major version 2.
            be32(8, 0x02100000);
            // The profile file signature at its fixed header offset.
            Encoding.ASCII.GetBytes("acsp").CopyTo(data, 36);
            be32(128, 1);
            Encoding.ASCII.GetBytes("desc").CopyTo(data, 132);
            be32(136, 144);
            be32(140, 12 + text.Length);
            Encoding.ASCII.GetBytes("desc").CopyTo(data, 144);
            // The ASCII count includes the terminating NUL.
            be32(152, text.Length);
            text.CopyTo(data, 156);
            return data;
        }

        [Fact]
        public async Task DetectionOfTheMemoryImage()
        {
            var memory = Options(TransferSourceType.Memory, TransferTargetType.Memory);
            // With empty memory, point detection fails and DetectSize has no result.
            Assert.True((await task.DetectBWPoint(memory)).Item1.IsError);
            Assert.False((await task.DetectSize()).Item2.hasResult);
            await task.Transfer(Options(TransferSourceType.Scanner, TransferTargetType.Memory));

            var size = (await task.DetectSize()).Item2;
            Assert.True(size.hasResult);
            // The detected size covers the whole 100x50 image at 300 dpi.
            Assert.Equal("0 100 0 50 300", string.Join(" ", size.left, size.right, size.top, size.bottom, size.dpiX));
            Assert.Equal(0x00, (await task.PickBlackPoint(memory)).Item2);
            Assert.Equal(0xFF, (await task.PickWhitePoint(memory)).Item2);
            var gray = await task.PickGrayBalance(memory);
            Assert.Equal(new[] { 1.0, 1.0, 1.0 }, new[] { gray.Item2, gray.Item3, gray.Item4 });
            var point = await task.DetectBWPoint(memory);
            var level = await task.DetectBWLevel(memory);
            Assert.Equal("0 255 0 255", string.Join(" ", point.Item2, point.Item3, level.Item2, level.Item3));
            Assert.Equal(0.0, (await task.DetectAlignment(memory)).Item2);

            var histogram = await task.DetectHistogram(memory);
            Assert.True(histogram.Item1.IsOK());
            // All 5000 = 100 x 50 pixels fall in bin 255, so the scanned test image is uniform at
            // the top level; the black 0, white 255 and zero-alignment answers above match that.
            Assert.Equal(5000, histogram.Item2[255]);
            Assert.Equal(5000, histogram.Item2.Sum());
        }

        [Fact]
        public async Task PaletteIsClampedToTheWantedSize()
        {
            await task.Transfer(Options(TransferSourceType.Scanner, TransferTargetType.Memory));
            var memory = Options(TransferSourceType.Memory, TransferTargetType.Memory);

            // Asking for 16 entries gives 16, 300 is clamped to 256, and 0 fails with an empty
            // palette.
            var small = (await task.DetectPalette(memory, 16)).Item2;
            Assert.Equal(16, small.Length);
            Assert.Equal(255, small[15].rgbRed);
            Assert.Equal(256, (await task.DetectPalette(memory, 300)).Item2.Length);
            var none = await task.DetectPalette(memory, 0);
            Assert.True(none.Item1.IsError);
            Assert.Empty(none.Item2);
        }

        [Fact]
        public async Task PropertyValuesComeBackAsTheyWereSet()
        {
            Assert.True((await task.SetPropertyValue("TE_Gamma", 1.5)).IsOK());
            Assert.True((await task.SetPropertyValue("TE_Name", "Grüße €")).IsOK());
            Assert.True((await task.SetPropertyValue("TE_Mirror", true)).IsOK());

            // Each value reads back with the type it was stored as.
            Assert.Equal(1.5, (await task.GetPropertyValue<double>("TE_Gamma")).Value);
            Assert.Equal("Grüße €", (await task.GetPropertyValue<string>("TE_Name")).Value);
            Assert.True((await task.GetPropertyValue<bool>("TE_Mirror")).Value);

            var missingText = await task.GetPropertyValue<string>("TE_Missing");
            Assert.True(missingText.Result.IsError);
            // A missing property gives an error plus the type's empty value: "" for string and 0
            // for int.
            Assert.Equal("", missingText.Value);
            Assert.Equal(0, (await task.GetPropertyValue<int>("TE_Missing")).Value);

            // A boxed double cannot be unboxed as a float.
            Assert.Equal(PassThrough, (await task.GetPropertyValue<float>("TE_Gamma")).Result);
            // Setting a string on the property that holds a double fails.
            Assert.True((await task.SetPropertyValue("TE_Gamma", "text")).IsError);
        }

        [Fact]
        public async Task PropertyDescriptions()
        {
            // Values 5, 9 and 7 are set in turn. The default reads back as 5, the first value, and
            // the interval as 5 to 9 with step 1.
            await task.SetPropertyValue("TE_Speed", 5);
            await task.SetPropertyValue("TE_Speed", 9);
            await task.SetPropertyValue("TE_Speed", 7);

            Assert.Equal(5, (await task.GetPropertyDefault<int>("TE_Speed")).Value);
            var interval = await task.GetPropertyInterval<int>("TE_Speed");
            Assert.Equal("5 9 1", string.Join(" ", interval.Minimum, interval.Maximum, interval.Increment));
            Assert.True((await task.GetPropertyEnumeration<int>("TE_Speed")).Result.IsOK());
            Assert.True((await task.GetPropertyNames("TE")).Result.IsOK());

            var info = await task.GetPropertyInfo("TE_Speed");
            // The int property is described as a 4-byte integer variant type.
            Assert.Equal(VarEnum.VT_I4, info.Info.valueType);
            Assert.Equal("Speed", (await task.GetLocalizedName("TE_Speed")).Value);
            Assert.True((await task.GetPropertyInfo("TE_Missing")).Result.IsError);
            // The wrapper does not pass on the code of the localized name.
            Assert.True((await task.GetLocalizedName("TE_Missing")).Result.IsOK());

            Assert.True(await task.IsPropertySupported("TE_Speed"));
            Assert.False(await task.IsPropertySupported("TE_Missing"));
            // The array query succeeds but gives null for this single-valued property.
            var array = await task.GetPropertyArray<int>("TE_Speed");
            Assert.True(array.Result.IsOK());
            Assert.Null(array.Value);
        }

        [Fact]
        public async Task FactoryAddonNeedsTheByteOne()
        {
            // Only a byte equal to 1 counts; unset and 2 both mean no add-on.
            Assert.False(await task.HasFactoryAddon());
            await task.SetPropertyValue("TE_HasFactoryAddon", (byte)1);
            Assert.True(await task.HasFactoryAddon());
            await task.SetPropertyValue("TE_HasFactoryAddon", (byte)2);
            Assert.False(await task.HasFactoryAddon());
        }

        [Fact]
        public async Task LaserMetaDataAndCalibration()
        {
            var laser = await task.GetLaserMetaData();
            // The lasers array always has LaserCount entries, and none of them is trusted here.
            Assert.Equal(LaserMetaData.LaserCount, laser.lasers.Length);
            Assert.DoesNotContain(laser.lasers, height => height.trusted);

            var calibrated = await task.IsCalibrated(LightCycleType.TABX);
            Assert.True(calibrated.Item1.IsOK());
            Assert.True(calibrated.Item2);
            // 7 is not a valid light cycle, so the query fails.
            Assert.True((await task.IsCalibrated((LightCycleType)7)).Item1.IsError);
        }

        [Fact]
        public async Task ViewerChainIsCreatedAndDestroyed()
        {
            var chain = await task.CreateViewerChain(new ViewerChainOptions { width = 640, length = 480 });
            Assert.True(chain.Result.IsOK());
            // A non-zero handle identifies the chain when it is destroyed.
            Assert.NotEqual(IntPtr.Zero, chain.Options.handle);

            Assert.True((await task.DestroyViewerChain(chain.Options.handle)).IsOK());
            // Destroying the same chain twice fails, and default options with no size fail to
            // create a chain.
            Assert.True((await task.DestroyViewerChain(chain.Options.handle)).IsError);
            Assert.True((await task.CreateViewerChain(new ViewerChainOptions())).Result.IsError);
        }

        [Fact]
        public void ResultCodesKeepModuleValueAndCategory()
        {
            // Module 61, value 2999, Warning category.
            var warning = CtxResult.Create(61, 2999, CtxErrorCategory.Warning);

            // Code round-trips through the constructor to an equal result.
            Assert.Equal(warning, new CtxResult(warning.Code));
            Assert.Equal("61-2999 Warning", warning.Module + "-" + warning.Value + " " + warning.Category);
            Assert.False(warning.IsOK());
            // A warning is neither OK nor an error.
            Assert.False(warning.IsError);
            Assert.True(new CtxResult(0) == CtxResult.OK);
            // Only the StoppedByUser code counts as cancelled; pass-through does not.
            Assert.True(task.IsTaskCanceledResult(CtxLogicErrors.CreateCtxResult(CtxLogicErrors.CtxLogicErrorValue.StoppedByUser)));
            Assert.False(task.IsTaskCanceledResult(PassThrough));
        }

        [Fact]
        public void WithoutTheLibraryEveryCallComesBackAsThePassThroughError()
        {
            // A second application domain loads the wrapper from a folder without libTask.so.
            var bin = Path.GetDirectoryName(typeof(ManagedTaskTests).Assembly.Location);
            // Copies just these three assemblies into the empty folder.
            var empty = Path.Combine(dir, "nolib");
            Directory.CreateDirectory(empty);
            foreach (var file in new[] { "TELSALIALogicTaskWrapper.dll", "TELSALIALogicIO.dll", "TELSALIALogicTaskWrapper.Tests.dll" })
            {
                File.Copy(Path.Combine(bin, file), Path.Combine(empty, file));
            }

            // ApplicationBase makes the new domain resolve assemblies from that folder.
            var domain = AppDomain.CreateDomain("nolib", null, new AppDomainSetup { ApplicationBase = empty });
            try
            {
                // The probe runs inside the new domain, and only its result string crosses the
                // domain boundary.
                var probe = (NoLibraryProbe)domain.CreateInstanceAndUnwrap(typeof(NoLibraryProbe).Assembly.FullName, typeof(NoLibraryProbe).FullName);
                // Expected: the pass-through code, not initialized, 0x0 memory, no open document
                // and an empty English error text.
                Assert.Equal(PassThrough.Code + " False 0x0 False ", probe.Run(dir));
            }
            finally
            {
                // Unloading drops the wrapper that was loaded without its library.
                AppDomain.Unload(domain);
            }

            // The failed library load is written to the shared log as a DllNotFoundException.
            Assert.Contains("System.DllNotFoundException", File.ReadAllText(CtxLog.Log.FileName));
        }
    }

    /// <summary>
    /// Derives from MarshalByRefObject, so the test calls it through a proxy while it runs in the
    /// other domain.
    /// </summary>
    public class NoLibraryProbe : MarshalByRefObject
    {
        public string Run(string dir)
        {
            using (var task = new ManagedTask())
            {
                var result = task.Initialize(dir, DriverSetup.Scanner).Result;
                task.GetMemoryDataSize(out int width, out int length);
                return result.Code + " " + task.Initialized + " " + width + "x" + length + " " + task.IsDocumentOpen + " " + task.GetErrorText(result.Code).English;
            }
        }
    }
}
