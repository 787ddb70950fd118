/*
 * Exposes the entry points of a native library as .NET calls, most of them returning a Task that
 * runs the native call on a thread-pool thread through Task.Run. Every wrapper catches any
 * exception from the call or its marshalling, logs it, and returns a substitute: the pass-through
 * error result, plus default values for any outputs. Calls that fill output buffers or structs
 * return a tuple or a result object that pairs the native status with those outputs. The
 * Initialized flag is the one piece of state the methods share: Initialize sets it when the
 * library opens with status 0, and disposal reads it to decide whether to close the library. The
 * other wrappers do not check the flag; their documented order is to await Initialize first, and
 * to call the memory and transfer methods after LoadMemory.
 */
using Ctx.Errors;
using TELSALIA.Logic.TaskWrapper.ErrorTexts;
using TELSALIA.Logic.TaskWrapper.ExtensionMethods;
using TELSALIA.Logic.TaskWrapper.File;
using TELSALIA.Logic.TaskWrapper.Filter;
using TELSALIA.Logic.TaskWrapper.ImageTransfer;
using TELSALIA.Logic.TaskWrapper.Memory;
using TELSALIA.Logic.TaskWrapper.PInvoke;
using TELSALIA.Logic.TaskWrapper.PInvoke.Types;
using TELSALIA.Logic.TaskWrapper.Printer;
using TELSALIA.Logic.TaskWrapper.Property;
using TELSALIA.Logic.TaskWrapper.Scanner;
using TELSALIA.Logic.TaskWrapper.TaskEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace TELSALIA.Logic.TaskWrapper
{
    /// <summary>
    /// Uses the dispose pattern with a finalizer, because the opened native library has to be
    /// closed even when a caller never calls Dispose.
    /// </summary>
    public class ManagedTask : IDisposable
    {
        /// <summary>
        /// Keeps disposal to a single run. It is set only after the unmanaged cleanup has finished,
        /// and that cleanup catches its own exceptions, so the flag is always set once
        /// Dispose(bool) has run.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// The protected setter lets derived classes change the flag, but within this class only
        /// Initialize writes it. Disposal reads it, so a wrong value either skips CloseLibrary or
        /// calls it on a library that never opened.
        /// </summary>
        public bool Initialized { get; protected set; }

        /// <summary>
        /// Each read calls CreateCtxResult again, so every failed call gets a new
        /// ERROR_PASS_THROUGH result. It stands for any exception raised during a native call, so
        /// callers can tell it apart from the status codes the library returns itself.
        /// </summary>
        private CtxResult PInvokeException => CtxLogicErrors.CreateCtxResult(CtxLogicErrors.CtxLogicErrorValue.ERROR_PASS_THROUGH);

        ~ManagedTask()
        {
            // Passes false from the finalizer so that only the unmanaged step runs. Other managed
            // objects may already have been finalized by this point.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Once Dispose has run, the finalizer is not needed. Without this call it would still
            // run later, and the disposed flag would turn it into a no-op.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose, or the finalizer running after a Dispose, returns here without
            // calling CloseLibrary again.
            if (!disposed)
            {
                if (disposing)
                {
                    DisposeManagedResources();
                }

                // Runs on both the Dispose path and the finalizer path, because the library handle
                // is not managed memory.
                DisposeUnmanagedResources();
                disposed = true;
            }
        }

        private void DisposeManagedResources()
        {

        }

        private void DisposeUnmanagedResources()
        {
            // CloseLibrary is attempted only after OpenLibrary has returned 0. A failed or skipped
            // Initialize means disposal does nothing.
            if (Initialized)
            {
                try
                {
                    // Runs CloseLibrary on a pool thread and waits at most 10 seconds. On a
                    // timeout the error is logged and disposal continues while the close keeps
                    // running in the background. If CloseLibrary throws, Wait raises an
                    // AggregateException, which the catch below logs. From the finalizer, this
                    // wait can hold the finalizer thread for up to those 10 seconds.
                    if (Task.Run(() => NativeMethods.CloseLibrary()).Wait(TimeSpan.FromSeconds(10)) == false)
                    {
                        CtxLog.Log.WriteLine(CtxLog.Log.Level.Error, "CloseLibrary (Task.dll) timed out.");
                    }
                }
                catch (Exception ex)
                {
                    // Logged and swallowed, so Dispose and the finalizer never throw from here and
                    // the disposed flag is still set afterwards.
                    CtxLog.Log.LogException(ex);
                }
            }
        }

        /// <summary>
        /// method is not thread safe. 
        /// client should call it just after instantiating task, and wait for it to complete 
        ///  and check the result.
        /// they also should not attempt to use the other methods if this fails.
        /// </summary>
        /// <param name="logDirectory">Directory where log files will be saved</param>
        public Task<CtxResult> Initialize(string logDirectory, TaskEngine.DriverSetup driverSetup, string demoImage = "")
        {
            // The whole method, including the Initialized check, runs on a pool thread. Awaiting
            // the task is the only way to learn whether the library opened. After a successful
            // open, later calls return OK straight away without reopening.
            return Task.Run(() =>
            {
                if (Initialized)
                {
                    return CtxResult.OK;
                }

                try
                {
                    // The log directory, the demo image argument and the driver setup are passed
                    // to OpenLibrary unchanged; nothing is validated here.
                    var result = NativeMethods.OpenLibrary(logDirectory, demoImage, driverSetup);
                    // Only a status of 0 counts as opened. Any other code leaves the flag false,
                    // so disposal will not call CloseLibrary for this attempt.
                    Initialized = (result == 0);

                    // The raw native status is wrapped whether it signals success or failure, so
                    // the caller checks it in the same way as the other wrappers.
                    return new CtxResult(result);
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);
                    // An exception leaves Initialized unchanged, so after a first failed attempt
                    // the next call tries OpenLibrary again.
                    return PInvokeException;
                }
            });
        }

        /// <summary>
        /// This is to have the ability to translate errors from the locale of the build
        /// to the current locale.
        /// method is thread safe.
        /// </summary>
        public ErrorTextsResult GetErrorText(uint ctxResult, int length = 1024)
        {
            // Both builders are created with capacity length, and the same length is passed to the
            // native call as the buffer size. For example, the default of 1024 gives two
            // 1024-character buffers.
            var english = new StringBuilder(length);
            var localized = new StringBuilder(length);

            try
            {
                // Runs synchronously on the caller's thread, unlike most wrappers. Any exception
                // is logged and swallowed, so whatever text, if any, was written by then is
                // returned.
                NativeMethods.GetErrorText(ctxResult, english, localized, length);
            }
            catch (Exception ex)
            {
                CtxLog.Log.LogException(ex);
            }

            // No status is returned. On failure the caller sees the text that was written, which
            // is empty when nothing was.
            return new ErrorTextsResult
            {
                English = english.ToString(),
                Localized = localized.ToString(),
            };
        }

        #region Scanner methods

        /// <summary>
        /// method is thread safe
        /// </summary>
        public Task<CtxResult> SendScannerCommand(ScannerCommandType command)
        {
            // The overload with no parameters calls its own native entry point. It does not route
            // to the four-parameter form with zeros.
            return Task.Run(() =>
            {
                try
                {
                    return new CtxResult(NativeMethods.SendScannerCommand(command));
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);
                    return PInvokeException;
                }
            });
        }

        /// <summary>
        /// The one-, two- and three-parameter overloads pad the missing parameters with 0 and
        /// delegate to the four-parameter form. For example, (cmd, 5) becomes
        /// SendScannerCommand_4x32I(cmd, 5, 0, 0, 0). A call with no parameters and a call with
        /// param1 = 0 therefore reach different native functions.
        /// </summary>
        public Task<CtxResult> SendScannerCommand(ScannerCommandType command, int param1)
        {
            return SendScannerCommand(command, param1, 0, 0, 0);
        }

        public Task<CtxResult> SendScannerCommand(ScannerCommandType command, int param1, int param2)
        {
            return SendScannerCommand(command, param1, param2, 0, 0);
        }

        public Task<CtxResult> SendScannerCommand(ScannerCommandType command, int param1, int param2, int param3)
        {
            return SendScannerCommand(command, param1, param2, param3, 0);
        }

        public Task<CtxResult> SendScannerCommand(ScannerCommandType command, int param1, int param2, int param3, int param4)
        {
            return Task.Run(() =>
            {
                try
                {
                    // Hands all four integers to the native function unchanged; their meaning
                    // depends on the command.
                    return new CtxResult(NativeMethods.SendScannerCommand_4x32I(command, param1, param2, param3, param4));
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);
                    return PInvokeException;
                }
            });
        }

        #endregion

        #region Printer methods

        public Task<CtxResult> SendPrinterCommand(PrinterCommandType command)
        {
            return Task.Run(() =>
            {
                try
                {
                    // Same wrapping as the scanner command: the status is returned as-is, and any
                    // exception becomes the pass-through error.
                    return new CtxResult(NativeMethods.SendPrinterCommand(command));
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);
                    return PInvokeException;
                }
            });
        }

        public Task<Tuple<CtxResult, List<NetworkPrinterItem>>> DiscoverNetworkPrinters()
        {
            return Task.Run(() =>
            {
                try
                {
                    // Starts as an all-default struct, which the native call fills through the ref
                    // parameter.
                    NetworkPrinterList itemsOut = default(NetworkPrinterList);
                    var result = new CtxResult(NativeMethods.DiscoverNetworkPrinters(ref itemsOut));

                    // Only the first count entries are kept: with count 3, a 3-item list comes
                    // back even if items holds more slots. The list is built whatever the status
                    // says. A null items array makes Take throw, which lands in the catch block.
                    return Tuple.Create(result, itemsOut.items.Take(itemsOut.count).ToList());
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);
                    // On exception the caller gets an empty list rather than null, so it can
                    // enumerate the list without a null check.
                    return Tuple.Create(PInvokeException, new List<NetworkPrinterItem>());
                }
            });
        }

        public Task<Tuple<CtxResult, string>> GetNetworkPrinterName(string ipAddress)
        {
            return Task.Run(() =>
            {
                try
                {
                    // The item carries the address into the native call, which writes the printer
                    // name back into the same struct. Only name is read out afterwards.
                    NetworkPrinterItem item = new NetworkPrinterItem() { ipAddress = ipAddress };
                    var result = new CtxResult(NativeMethods.GetNetworkPrinterName(ref item));

                    return Tuple.Create(result, item.name);
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);
                    // An empty name, rather than null, goes with the error on the exception path.
                    return Tuple.Create(PInvokeException, "");
                }
            });
        }

        public Task<Tuple<CtxResult, PrinterQueueList>> GetPrinterQueue()
        {
            return Task.Run(() =>
            {
                // Declared outside the try so that the catch block can return it. It starts from
                // PrinterQueueList.Default.
                PrinterQueueList queue = PrinterQueueList.Default;

                try
                {
                    // The queue is returned alongside the status even when the status is a
                    // failure, so callers should check the status before trusting its contents.
                    return Tuple.Create(new CtxResult(NativeMethods.GetPrinterQueue(ref queue)), queue);
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);

                    return Tuple.Create(PInvokeException, queue);
                }
            });
        }

        public Task<CtxResult> RemovePrinter(string printer)
        {
            return Task.Run(() =>
            {
                try
                {
                    // The printer argument goes straight to the native call; this wrapper does not
                    // check it or look it up.
                    return new CtxResult(NativeMethods.RemovePrinter(printer));
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);

                    return PInvokeException;
                }
            });
        }

        public Task<CtxResult> CancelPrintJob(string jobId)
        {
            return Task.Run(() =>
            {
                try
                {
                    // The job id string is passed through unchanged.
                    return new CtxResult(NativeMethods.CancelPrintJob(jobId));
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);

                    return PInvokeException;
                }
            });
        }

        public Task<CtxResult> AddPrinter(bool usb, string ipAddress)
        {
            return Task.Run(() =>
            {
                try
                {
                    // The usb flag and the address are passed together as given. The wrapper does
                    // not decide which of them the native call uses.
                    return new CtxResult(NativeMethods.AddPrinter(usb, ipAddress));
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);

                    return PInvokeException;
                }
            });
        }

        public Task<Tuple<CtxResult, bool>> CleanupUsbPrinters()
        {
            return Task.Run(() =>
            {
                try
                {
                    // Starts false and is overwritten through the ref argument; the status and the
                    // flag are returned together.
                    bool purged = false;

                    return Tuple.Create(new CtxResult(NativeMethods.CleanupUsbPrinters(ref purged)), purged);
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);

                    // On exception the flag is false, the same as when nothing was purged, so the
                    // error result is what tells the two apart.
                    return Tuple.Create(PInvokeException, false);
                }
            });
        }

        #endregion

        public Task<CtxResult> Cancel()
        {
            return Task.Run(() =>
            {
                try
                {
                    // No lock is held in this class, and each call runs on its own pool task.
                    // Cancel is therefore not queued behind another wrapper call that is still
                    // awaited.
                    return new CtxResult(NativeMethods.Cancel());
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);
                    return PInvokeException;
                }
            });
        }

        public Task<CtxResult> StopTransfer()
        {
            return Task.Run(() =>
            {
                try
                {
                    // Like Cancel, StopTransfer runs on its own pool task independently of any
                    // pending transfer call; only the native status comes back.
                    return new CtxResult(NativeMethods.StopTransfer());
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);

                    return PInvokeException;
                }
            });
        }

        #region Memory

        public Task<CtxResult> LoadMemory(MemoryWriterOptions options)
        {
            return Task.Run(() =>
            {
                try
                {
                    // The captured options parameter is passed by ref, but only the status is
                    // returned to the caller.
                    return new CtxResult(NativeMethods.LoadMemory(ref options));
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);

                    return PInvokeException;
                }
            });
        }

        /// <summary>
        /// method is not thread safe, 
        /// client should call it just after they called LoadMemory, and wait for it to complete,
        /// they should check the result.
        /// they also should not attempt to use the other methods before this one completes, 
        /// because upon a successful LoadMemory, a FileDeleteFlag is set for the next time save is called
        /// and this method uses the last saved temp file
        /// </summary>
        public Task<CtxResult> SaveMemory()
        {
            return Task.Run(() =>
            {
                try
                {
                    // Returns just the status. According to the remarks above, this call must be
                    // awaited before anything else is used after LoadMemory.
                    return new CtxResult(NativeMethods.SaveMemory());
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);

                    return PInvokeException;
                }
            });
        }

        /// <summary>
        /// method is not thread safe, 
        /// client should call it just after they called LoadMemory, and wait for it to complete,
        /// they should check the result.
        /// they also should not attempt to use the other methods before this one completes, 
        /// because upon a successful LoadMemory, 
        /// and this method uses the last saved temp file depending on hasOwnership option
        /// </summary>
        public Task<CtxResult> ClearMemory()
        {
            return Task.Run(() =>
            {
                try
                {
                    // Status only; any exception becomes the pass-through error.
                    return new CtxResult(NativeMethods.ClearMemory());
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);
                    return PInvokeException;
                }
            });
        }
        #endregion

        public Task<Tuple<CtxResult, FileDocumentInfo>> GetFileDocumentInfo(string file)
        {
            return Task.Run(() =>
            {
                // Initialized to Default before the try so that the catch block can return it as
                // well.
                FileDocumentInfo ioInfo = FileDocumentInfo.Default;

                try
                {
                    // The ref struct is filled for the given file path and returned together with
                    // the status, whichever status that is.
                    return Tuple.Create(new CtxResult(NativeMethods.GetFileDocumentInfo(ref ioInfo, file)), ioInfo);
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);

                    return Tuple.Create(PInvokeException, ioInfo);
                }
            });
        }

        public Task<Tuple<CtxResult, string>> GetIccDescription(string file, int length = 256)
        {
            return Task.Run(() =>
            {
                try
                {
                    // Capacity and the length passed to the native call come from the same
                    // parameter. The returned string holds whatever was written into the buffer,
                    // and is empty if nothing was.
                    StringBuilder strBuilder = new StringBuilder(length);

                    return Tuple.Create(new CtxResult(NativeMethods.GetIccDescription(strBuilder, length, file)),
                        strBuilder.ToString());
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);

                    return Tuple.Create(PInvokeException, "");
                }
            });
        }

        public Task<Tuple<CtxResult, FilterSizeDetectResult>> DetectSize()
        {
            return Task.Run(() =>
            {
                // C# needs the variable definitely assigned before the catch block can return it,
                // since the out argument in the try may never have been written. It starts from
                // Default.
                FilterSizeDetectResult size = FilterSizeDetectResult.Default;

                try
                {
                    return Tuple.Create(new CtxResult(NativeMethods.DetectSize(out size)), size);
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);

                    return Tuple.Create(PInvokeException, size);
                }
            });
        }

        #region ImageProcessor

        public Task<Tuple<CtxResult, byte>> PickBlackPoint(TransferOptions options)
        {
            return Task.Run(() =>
            {
                // The catch path returns this starting value. The black point's start, 0x00, is
                // the lowest byte value.
                byte value = 0x00;

                try
                {
                    return Tuple.Create(new CtxResult(NativeMethods.PickBlackPoint(ref options, out value)), value);
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);

                    return Tuple.Create(PInvokeException, value);
                }
            });
        }

        public Task<Tuple<CtxResult, byte>> PickWhitePoint(TransferOptions options)
        {
            return Task.Run(() =>
            {
                // The white point starts at the opposite end of the byte range, 0xFF, which is
                // what the catch path returns.
                byte value = 0xFF;

                try
                {
                    return Tuple.Create(new CtxResult(NativeMethods.PickWhitePoint(ref options, out value)), value);
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);

                    return Tuple.Create(PInvokeException, value);
                }
            });
        }

        public Task<Tuple<CtxResult, double, double, double>> PickGrayBalance(TransferOptions options)
        {
            return Task.Run(() =>
            {
                // All three channel factors start at 1.0, and the catch path returns those values.
                double red = 1.0;
                double green = 1.0;
                double blue = 1.0;

                try
                {
                    var result = NativeMethods.PickGrayBalance(ref options, out red, out green, out blue);

                    return Tuple.Create(new CtxResult(result), red, green, blue);
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);

                    return Tuple.Create(PInvokeException, red, green, blue);
                }
            });
        }

        public Task<Tuple<CtxResult, byte, byte>> DetectBWPoint(TransferOptions options)
        {
            return Task.Run(() =>
            {
                // The pair starts at the two ends of the byte range, 0 and 255, which are also the
                // values returned when the call throws.
                byte blackPoint = 0x00;
                byte whitePoint = 0xFF;

                try
                {
                    var result = NativeMethods.DetectBWPoint(ref options, out blackPoint, out whitePoint);

                    return Tuple.Create(new CtxResult(result), blackPoint, whitePoint);
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);

                    return Tuple.Create(PInvokeException, blackPoint, whitePoint);
                }
            });
        }

        public Task<Tuple<CtxResult, byte, byte>> DetectBWLevel(TransferOptions options)
        {
            return Task.Run(() =>
            {
                // Same defaults as DetectBWPoint, 0 and 255, returned on the exception path.
                byte blackLevel = 0x00;
                byte whiteLevel = 0xFF;

                try
                {
                    var result = NativeMethods.DetectBWLevel(ref options, out blackLevel, out whiteLevel);

                    return Tuple.Create(new CtxResult(result), blackLevel, whiteLevel);
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);

                    return Tuple.Create(PInvokeException, blackLevel, whiteLevel);
                }
            });
        }

        public Task<Tuple<CtxResult, double>> DetectAlignment(TransferOptions options)
        {
            return Task.Run(() =>
            {
                // An angle of 0.0 is returned when the native call throws.
                double alignAngle = 0.0;

                try
                {
                    var result = NativeMethods.DetectAlignment(ref options, out alignAngle);

                    return Tuple.Create(new CtxResult(result), alignAngle);
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);

                    return Tuple.Create(PInvokeException, alignAngle);
                }
            });
        }

        public Task<Tuple<CtxResult, RGBQUAD[]>> DetectPalette(
            TransferOptions options, int wantedSize)
        {
            return Task.Run(() =>
            {
                // The palette buffer is a fixed 256 entries. The native call receives wantedSize
                // by ref and may change it.
                RGBQUAD[] pal = new RGBQUAD[256];

                try
                {
                    var result = NativeMethods.DetectPalette(ref options, pal, ref wantedSize);

                    // Truncates to the wantedSize the native call left behind. With 16 the array
                    // has 16 entries; any value of 256 or more yields all 256, because Take stops
                    // at the end; 0 or a negative value yields an empty array.
                    return Tuple.Create(new CtxResult(result), pal.Take(wantedSize).ToArray());
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);
                    // The exception path returns the untrimmed 256-entry array instead of trimming
                    // it to wantedSize.
                    return Tuple.Create(PInvokeException, pal);
                }
            });
        }

        public Task<Tuple<CtxResult, int[]>> DetectHistogram(TransferOptions options)
        {
            return Task.Run(() =>
            {
                // A fixed 256-element buffer that the native call fills. It is returned whole on
                // both paths, so on an exception it is all zeros unless the call had already
                // written to it.
                int[] hist = new int[256];

                try
                {
                    return Tuple.Create(new CtxResult(NativeMethods.DetectHistogram(ref options, hist)), hist);
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);
                    return Tuple.Create(PInvokeException, hist);
                }
            });
        }

        #endregion

        public bool IsTaskCanceledResult(CtxResult result)
        {
            // Delegates to the IsCancel extension on the result; no native call is made.
            return result.IsCancel();
        }

        public bool IsDocumentOpen
        {
            get
            {
                try
                {
                    // Property getter that runs synchronously on the caller's thread. An exception
                    // is logged and reported as false, which looks the same as no open document.
                    return NativeMethods.IsDocumentOpen();
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);

                    return false;
                }
            }
        }

        public bool IsPageOpen
        {
            get
            {
                try
                {
                    // Same pattern as IsDocumentOpen: an exception shows up as false.
                    return NativeMethods.IsPageOpen();
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);

                    return false;
                }
            }
        }

        public int PageCount
        {
            get
            {
                try
                {
                    // Returns 0 on exception, which cannot be told apart from a document with no
                    // pages.
                    return NativeMethods.PageCount();
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);

                    return 0;
                }
            }
        }

        public Task<LaserMetaData> GetLaserMetaData()
        {
            return Task.Run(() =>
            {
                try
                {
                    LaserMetaData data = LaserMetaData.Default;
                    // The native return value is ignored. The task always completes with a
                    // LaserMetaData, and on failure that is Default or whatever the call wrote.
                    NativeMethods.GetLaserMetaData(ref data);
                    return data;
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);
                    return LaserMetaData.Default;
                }
            });
        }

        public Task<Tuple<CtxResult, bool>> IsCalibrated(LightCycleType cycleMode)
        {
            return Task.Run(() =>
            {
                try
                {
                    // Starts false and is set through the ref argument. The catch path also
                    // reports false, together with the pass-through error.
                    bool calibrated = false;

                    return Tuple.Create(new CtxResult(NativeMethods.IsCalibrated
                        (cycleMode, ref calibrated)), calibrated);
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);

                    return Tuple.Create(PInvokeException, false);
                }
            });
        }

        public void GetMemoryDataSize(out int width, out int length)
        {
            // Both out parameters are set to 0 first because C# requires them to be assigned on
            // every path, including the catch path. Like the next two methods, this one is
            // synchronous and returns no status.
            width = 0;
            length = 0;

            try
            {
                NativeMethods.GetMemoryDataSize(out width, out length);
            }
            catch (Exception ex)
            {
                CtxLog.Log.LogException(ex);
            }
        }

        public void GetLastSavedImageSize(out int width, out int length)
        {
            width = 0;
            length = 0;

            try
            {
                // Same shape as GetMemoryDataSize, but it asks for the dimensions of the last
                // saved image.
                NativeMethods.GetLastSavedImageSize(out width, out length);
            }
            catch (Exception ex)
            {
                CtxLog.Log.LogException(ex);
            }
        }

        public void GetLastImportImageSize(out int width, out int length)
        {
            width = 0;
            length = 0;

            try
            {
                // Same shape again, for the dimensions of the last imported image.
                NativeMethods.GetLastImportImageSize(out width, out length);
            }
            catch (Exception ex)
            {
                CtxLog.Log.LogException(ex);
            }
        }

        /// <summary>
        /// method is not thread safe, 
        /// client should call it just after they called LoadMemory, and wait for it to complete,
        /// they should check the result.
        /// they also should not attempt to use the other methods before this one completes
        /// </summary>
        public Task<CtxResult> Transfer(TransferOptions options)
        {
            return Task.Run(() =>
            {
                try
                {
                    // The status comes from the result field of this struct, which the native call
                    // fills through the ref argument. The native return value itself is ignored.
                    var result = new ImageTransferResult();

                    NativeMethods.Transfer(ref options, ref result);

                    // The native error text is logged only when the status is non-zero and the
                    // text is non-empty. A failure without text logs nothing here, and text
                    // returned with status 0 is ignored.
                    if (result.result != 0 &&
                        string.IsNullOrEmpty(result.errorText) == false)
                    {
                        CtxLog.Log.WriteLine(CtxLog.Log.Level.Error,
                            "ImageTransferResult.errorText: " + result.errorText);
                    }

                    // Only the status code is returned; the error text stays in the log.
                    return new CtxResult(result.result);
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);

                    return PInvokeException;
                }
            });
        }

        public Task<CtxResult> ClosePage(bool cancel)
        {
            return Task.Run(() =>
            {
                try
                {
                    // The cancel flag is passed straight through to the native call.
                    return new CtxResult(NativeMethods.ClosePage(cancel));
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);

                    return PInvokeException;
                }
            });
        }

        public Task<CtxResult> CloseDocument(bool cancel)
        {
            return Task.Run(() =>
            {
                try
                {
                    // Same as ClosePage, but it closes the document; the cancel flag goes through
                    // unchanged.
                    return new CtxResult(NativeMethods.CloseDocument(cancel));
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);

                    return PInvokeException;
                }
            });
        }

        public Task<CtxResult> StitchWizardTransfer(TransferOptions options)
        {
            return Task.Run(() =>
            {
                try
                {
                    // Follows the same pattern as Transfer: the status is read from the result
                    // struct, not from the native return value.
                    var result = new ImageTransferResult();

                    NativeMethods.StitchWizardTransfer(ref options, ref result);

                    // Logs the error text under the same rule as Transfer: only for a non-zero
                    // status with non-empty text.
                    if (result.result != 0 &&
                        string.IsNullOrEmpty(result.errorText) == false)
                    {
                        CtxLog.Log.WriteLine(CtxLog.Log.Level.Error,
                            "ImageTransferResult.errorText: " + result.errorText);
                    }

                    return new CtxResult(result.result);
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);

                    return PInvokeException;
                }
            });
        }

        public Task<CtxResult> CloseStitchWizard(bool cancel)
        {
            return Task.Run(() =>
            {
                try
                {
                    // Passes the cancel flag through; only the status comes back.
                    return new CtxResult(NativeMethods.CloseStitchWizard(cancel));
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);

                    return PInvokeException;
                }
            });
        }

        public Task<CtxResult> SetPropertyValue<T>(string name, T val)
        {
            return Task.Run(() =>
            {
                try
                {
                    // Boxes the value so that it can go to the native call as a ref object; a
                    // value-type T is copied into the box. Nothing written back into the box is
                    // returned.
                    object boxedValue = val;

                    return new CtxResult(NativeMethods.SetPropertyValue(name, ref boxedValue));
                }
                catch (Exception ex)
                {
                    // Unlike most wrappers, this one logs a warning with the property name, the
                    // value and only the exception message, not the full exception. A null name is
                    // shown as "null".
                    CtxLog.Log.WriteLine(CtxLog.Log.Level.Warning,
                        string.Format(
                            "Exception caught." + Environment.NewLine +
                            "name: {0}" + Environment.NewLine +
                            "val: {1}" + Environment.NewLine +
                            "{2}",
                            name ?? "null",
                            val,
                            ex.Message));

                    return PInvokeException;
                }
            });
        }

        public Task<CreateViewerChainResult> CreateViewerChain(ViewerChainOptions options)
        {
            // The lambda works on this local copy, and the value after the native call is returned
            // as Options, so anything the call writes back reaches the caller through the result.
            var copy = options;

            return Task.Run(() =>
            {
                try
                {
                    var rv = NativeMethods.CreateViewerChain(ref copy);

                    return new CreateViewerChainResult
                    {
                        Result = new CtxResult(rv),
                        Options = copy
                    };
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);

                    // On exception only Result is set, so Options keeps its default value.
                    return new CreateViewerChainResult { Result = PInvokeException };
                }
            });
        }

        public Task<CtxResult> DestroyViewerChain(IntPtr handle)
        {
            return Task.Run(() =>
            {
                try
                {
                    // The handle is passed as-is; this wrapper does not check whether it came from
                    // CreateViewerChain.
                    return new CtxResult(NativeMethods.DestroyViewerChain(handle));
                }
                catch (Exception ex)
                {
                    CtxLog.Log.LogException(ex);

                    return PInvokeException;
                }
            });
        }

        public Task<PropertyNamesResult> GetPropertyNames(string module)
        {
            return Task.Run(() =>
                {
                    // Starts null and is filled by ref. The native value is expected to be an
                    // array of strings.
                    object names = null;

                    try
                    {
                        var rv = NativeMethods.GetPropertyNames(module, ref names);

                        return new PropertyNamesResult
                        {
                            Result = new CtxResult(rv),
                            Names = (names as Array)?.Cast<string>().ToList(),
                        };
                    }
                    catch (Exception ex)
                    {
                        CtxLog.Log.WriteLine(CtxLog.Log.Level.Warning,
                            string.Format(
                                "Exception caught." + Environment.NewLine +
                                "module: {0}" + Environment.NewLine +
                                "{1}",
                                module ?? "null", ex.Message));

                        return new PropertyNamesResult { Result = PInvokeException };
                    }
                }
            );
        }

        public Task<bool> IsPropertySupported(string name)
        {
            return Task.Run(() =>
                {
                    try
                    {
                        // An exception returns false, the same as an unsupported property, and is
                        // logged as a warning with the name.
                        return NativeMethods.IsPropertySupported(name);
                    }
                    catch (Exception ex)
                    {
                        CtxLog.Log.WriteLine(CtxLog.Log.Level.Warning,
                            string.Format(
                                "Exception caught." + Environment.NewLine +
                                "name: {0}" + Environment.NewLine +
                                "{1}",
                                name ?? "null", ex.Message));

                        return false;
                    }
                }
            );
        }

        public Task<PropertyInfoResult> GetPropertyInfo(string name)
        {
            return Task.Run(() =>
                    {
                        PropertyInfo info = PropertyInfo.Default;

                        try
                        {
                            // The info struct starts from PropertyInfo.Default and comes back with
                            // the status whatever that status is.
                            var rv = NativeMethods.GetPropertyInfo(name, ref info);

                            return new PropertyInfoResult
                            {
                                Result = new CtxResult(rv),
                                Info = info,
                            };
                        }
                        catch (Exception ex)
                        {
                            CtxLog.Log.WriteLine(CtxLog.Log.Level.Warning,
                                string.Format(
                                    "Exception caught." + Environment.NewLine +
                                    "name: {0}" + Environment.NewLine +
                                    "{1}",
                                    name ?? "null", ex.Message));

                            return new PropertyInfoResult { Result = PInvokeException };
                        }
                    }
            );
        }

        public Task<PropertyValueResult<string>> GetLocalizedName(string name)
        {
            return Task.Run(() =>
                {
                    PropertyInfo info = PropertyInfo.Default;

                    try
                    {
                        // Calls GetPropertyInfo but ignores its status. Result is always OK unless
                        // an exception is thrown, and Value is localizedName from the struct,
                        // which is Default's value if the call wrote nothing.
                        NativeMethods.GetPropertyInfo(name, ref info);

                        return new PropertyValueResult<string>
                        {
                            Result = CtxResult.OK,
                            Value = info.localizedName,
                        };
                    }
                    catch (Exception ex)
                    {
                        CtxLog.Log.WriteLine(CtxLog.Log.Level.Warning,
                            string.Format(
                                "Exception caught." + Environment.NewLine +
                                "name: {0}" + Environment.NewLine +
                                "{1}",
                                name ?? "null", ex.Message));

                        return new PropertyValueResult<string> { Result = PInvokeException };
                    }
                }
            );
        }

        public Task<PropertyValueResult<T>> GetPropertyDefault<T>(string name)
        {
            return Task.Run(() =>
                {
                    object value = null;

                    try
                    {
                        var rv = NativeMethods.GetPropertyDefault(name, ref value);

                        // A null value becomes default(T); for a reference type that is null. The
                        // cast unboxes, so the boxed type must match T exactly: an int returned
                        // for T = long throws InvalidCastException, which the catch block turns
                        // into the pass-through error.
                        return new PropertyValueResult<T>
                        {
                            Result = new CtxResult(rv),
                            Value = (T)(value ?? default(T)),
                        };
                    }
                    catch (Exception ex)
                    {
                        CtxLog.Log.WriteLine(CtxLog.Log.Level.Warning,
                            string.Format(
                                "Exception caught." + Environment.NewLine +
                                "name: {0}" + Environment.NewLine +
                                "{1}",
                                name ?? "null", ex.Message));

                        return new PropertyValueResult<T> { Result = PInvokeException };
                    }
                }
            );
        }

        /// <summary>
        /// Virtual, so derived classes can replace how single values are read. HasFactoryAddon goes
        /// through this method.
        /// </summary>
        public virtual Task<PropertyValueResult<T>> GetPropertyValue<T>(string name)
        {
            return Task.Run(() =>
                {
                    object value = null;

                    try
                    {
                        var rv = NativeMethods.GetPropertyValue(name, ref value);
                        T retVal;

                        // A null native value is mapped so that string properties come back as ""
                        // and other types as default(T). On this path the string value is never
                        // null, unlike in GetPropertyDefault.
                        if (value != null)
                        {
                            // A direct unboxing cast with the same rule: a boxed short requested
                            // as T = int throws, and the catch block turns that into the
                            // pass-through error.
                            retVal = (T)value;
                        }
                        else
                        {
                            if (typeof(T) == typeof(string))
                            {
                                retVal = (T)(object)"";
                            }
                            else
                            {
                                retVal = default(T);
                            }
                        }

                        return new PropertyValueResult<T>
                        {
                            Result = new CtxResult(rv),
                            Value = retVal,
                        };
                    }
                    catch (Exception ex)
                    {
                        CtxLog.Log.WriteLine(CtxLog.Log.Level.Warning,
                            string.Format(
                                "Exception caught." + Environment.NewLine +
                                "name: {0}" + Environment.NewLine +
                                "{1}",
                                name ?? "null", ex.Message));

                        return new PropertyValueResult<T> { Result = PInvokeException };
                    }
                }
            );
        }

        public virtual Task<PropertyArrayResult<T>> GetPropertyArray<T>(string name)
        {
            return Task.Run(() =>
                {
                    object value = null;

                    try
                    {
                        // Reads through the same GetPropertyValue native call as single values,
                        // but expects an Array. Anything else gives a null Value, and any element
                        // that does not cast to T throws inside ToArray and is caught below.
                        var rv = NativeMethods.GetPropertyValue(name, ref value);

                        return new PropertyArrayResult<T>
                        {
                            Result = new CtxResult(rv),
                            Value = (value as Array)?.Cast<T>().ToArray(),
                        };
                    }
                    catch (Exception ex)
                    {
                        CtxLog.Log.WriteLine(CtxLog.Log.Level.Warning,
                            string.Format(
                                "Exception caught." + Environment.NewLine +
                                "name: {0}" + Environment.NewLine +
                                "{1}",
                                name ?? "null", ex.Message));

                        return new PropertyArrayResult<T> { Result = PInvokeException };
                    }
                }
            );
        }

        public Task<PropertyIntervalResult<T>> GetPropertyInterval<T>(string name)
        {
            return Task.Run(() =>
                {
                    object minimum = null;
                    object maximum = null;
                    object increment = null;

                    try
                    {
                        // Minimum, maximum and increment each come back boxed. Each null becomes
                        // default(T) on its own, and a type mismatch in any of them fails the
                        // whole call through the catch block.
                        var rv = NativeMethods.GetPropertyInterval(name,
                            ref minimum,
                            ref maximum,
                            ref increment);

                        return new PropertyIntervalResult<T>
                        {
                            Result = new CtxResult(rv),
                            Minimum = (T)(minimum ?? default(T)),
                            Maximum = (T)(maximum ?? default(T)),
                            Increment = (T)(increment ?? default(T)),
                        };
                    }
                    catch (Exception ex)
                    {
                        CtxLog.Log.WriteLine(CtxLog.Log.Level.Warning,
                            string.Format(
                                "Exception caught." + Environment.NewLine +
                                "name: {0}" + Environment.NewLine +
                                "{1}",
                                name ?? "null", ex.Message));

                        return new PropertyIntervalResult<T> { Result = PInvokeException };
                    }
                }
            );
        }

        public Task<PropertyEnumerationResult<T>> GetPropertyEnumeration<T>(string name)
        {
            return Task.Run(() =>
                {
                    object hardcoded = null;
                    object localized = null;

                    try
                    {
                        // Hardcoded values are cast to T and the localized names to string. Either
                        // list is null if its native value is not an array, and the two lengths
                        // are not checked against each other.
                        var rv = NativeMethods.GetPropertyEnumeration(name, ref hardcoded, ref localized);

                        return new PropertyEnumerationResult<T>
                        {
                            Result = new CtxResult(rv),
                            Hardcoded = (hardcoded as Array)?.Cast<T>().ToList(),
                            Localized = (localized as Array)?.Cast<string>().ToList(),
                        };
                    }
                    catch (Exception ex)
                    {
                        CtxLog.Log.WriteLine(CtxLog.Log.Level.Warning,
                            string.Format(
                                "Exception caught." + Environment.NewLine +
                                "name: {0}" + Environment.NewLine +
                                "{1}",
                                name ?? "null", ex.Message));

                        return new PropertyEnumerationResult<T> { Result = PInvokeException };
                    }
                }
            );
        }

        public async Task<bool> HasFactoryAddon()
        {
            // Reads the flag as a byte property. Because GetPropertyValue unboxes directly, a
            // native value of any other type fails the read. ConfigureAwait(true) resumes on the
            // captured context.
            var result = await GetPropertyValue<byte>("TE_HasFactoryAddon").ConfigureAwait(true);

            // True only when the read succeeded and the value is exactly 1. A value of 0, 2 or
            // anything else gives false, as does a failed read.
            return result.Result.IsOK() && result.Value == 1;
        }
    }
}
