using System;
using System.Runtime.InteropServices;
using System.Text;
using TELSALIA.Logic.TaskWrapper.File;
using TELSALIA.Logic.TaskWrapper.Filter;
using TELSALIA.Logic.TaskWrapper.ImageTransfer;
using TELSALIA.Logic.TaskWrapper.Memory;
using TELSALIA.Logic.TaskWrapper.PInvoke.Types;
using TELSALIA.Logic.TaskWrapper.Printer;
using TELSALIA.Logic.TaskWrapper.Property;
using TELSALIA.Logic.TaskWrapper.Scanner;
using TELSALIA.Logic.TaskWrapper.TaskEngine;

namespace TELSALIA.Logic.TaskWrapper.PInvoke
{
    /// <summary>
    /// The entry points of the native engine Task.dll. Every function that returns uint returns a
    /// result code, 0 for OK. Strings are UTF-16; a ref object is a VARIANT.
    /// </summary>
    internal static class NativeMethods
    {
        private const string Dll = "Task.dll";
        private const CallingConvention Convention = CallingConvention.Cdecl;

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint OpenLibrary(string logDirectory, string demoImage, DriverSetup driverSetup);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint CloseLibrary();

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint GetErrorText(uint ctxResult, StringBuilder english, StringBuilder localized, int length);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint SendScannerCommand(ScannerCommandType command);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint SendScannerCommand_4x32I(ScannerCommandType command, int param1, int param2, int param3, int param4);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint SendPrinterCommand(PrinterCommandType command);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint DiscoverNetworkPrinters(ref NetworkPrinterList printers);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint GetNetworkPrinterName(ref NetworkPrinterItem printer);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint GetPrinterQueue(ref PrinterQueueList queue);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint RemovePrinter(string printer);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint CancelPrintJob(string jobId);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint AddPrinter([MarshalAs(UnmanagedType.I1)] bool usb, string ipAddress);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint CleanupUsbPrinters([MarshalAs(UnmanagedType.I1)] ref bool purged);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint Cancel();

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint StopTransfer();

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint LoadMemory(ref MemoryWriterOptions options);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint SaveMemory();

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint ClearMemory();

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint GetFileDocumentInfo(ref FileDocumentInfo info, string file);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint GetIccDescription(StringBuilder description, int length, string file);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint DetectSize(out FilterSizeDetectResult size);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint PickBlackPoint(ref TransferOptions options, out byte value);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint PickWhitePoint(ref TransferOptions options, out byte value);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint PickGrayBalance(ref TransferOptions options, out double red, out double green, out double blue);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint DetectBWPoint(ref TransferOptions options, out byte blackPoint, out byte whitePoint);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint DetectBWLevel(ref TransferOptions options, out byte blackLevel, out byte whiteLevel);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint DetectAlignment(ref TransferOptions options, out double angle);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint DetectPalette(ref TransferOptions options, [In, Out] RGBQUAD[] palette, ref int wantedSize);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint DetectHistogram(ref TransferOptions options, [Out] int[] histogram);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool IsDocumentOpen();

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool IsPageOpen();

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern int PageCount();

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint GetLaserMetaData(ref LaserMetaData data);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint IsCalibrated(LightCycleType cycleMode, [MarshalAs(UnmanagedType.I1)] ref bool calibrated);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint GetMemoryDataSize(out int width, out int length);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint GetLastSavedImageSize(out int width, out int length);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint GetLastImportImageSize(out int width, out int length);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint Transfer(ref TransferOptions options, ref ImageTransferResult result);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint ClosePage([MarshalAs(UnmanagedType.I1)] bool cancel);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint CloseDocument([MarshalAs(UnmanagedType.I1)] bool cancel);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint StitchWizardTransfer(ref TransferOptions options, ref ImageTransferResult result);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint CloseStitchWizard([MarshalAs(UnmanagedType.I1)] bool cancel);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint SetPropertyValue(string name, [MarshalAs(UnmanagedType.Struct)] ref object value);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint CreateViewerChain(ref ViewerChainOptions options);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint DestroyViewerChain(IntPtr handle);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint GetPropertyNames(string module, [MarshalAs(UnmanagedType.Struct)] ref object names);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool IsPropertySupported(string name);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint GetPropertyInfo(string name, ref PropertyInfo info);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint GetPropertyDefault(string name, [MarshalAs(UnmanagedType.Struct)] ref object value);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint GetPropertyValue(string name, [MarshalAs(UnmanagedType.Struct)] ref object value);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint GetPropertyInterval(string name, [MarshalAs(UnmanagedType.Struct)] ref object minimum, [MarshalAs(UnmanagedType.Struct)] ref object maximum, [MarshalAs(UnmanagedType.Struct)] ref object increment);

        [DllImport(Dll, CallingConvention = Convention, CharSet = CharSet.Unicode)]
        internal static extern uint GetPropertyEnumeration(string name, [MarshalAs(UnmanagedType.Struct)] ref object hardcoded, [MarshalAs(UnmanagedType.Struct)] ref object localized);
    }
}
