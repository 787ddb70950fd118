/*
 * Fixed-layout Unicode structs for the printer job queue: a count, then an inline array of 32
 * jobs.
 */
using System.Runtime.InteropServices;

namespace TELSALIA.Logic.TaskWrapper.Printer
{
    /// <summary>
    /// One job, held as 64 and 256 inline UTF-16 characters.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct PrinterQueueItem
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string jobId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string documentName;
    }

    /// <summary>
    /// The jobs waiting at the printer; the first count items are real.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct PrinterQueueList
    {
        public const int MaxItems = 32;

        public int count;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxItems)]
        public PrinterQueueItem[] items;

        /// <summary>
        /// Allocates all 32 entries so the array matches SizeConst; count starts at 0, so no entry
        /// counts as a job.
        /// </summary>
        public static PrinterQueueList Default => new PrinterQueueList { items = new PrinterQueueItem[MaxItems] };
    }
}
