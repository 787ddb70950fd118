using System.Runtime.InteropServices;
using TELSALIA.Logic.TaskWrapper.File;
using TELSALIA.Logic.TaskWrapper.Memory;
using TELSALIA.Logic.TaskWrapper.Scanner;

namespace TELSALIA.Logic.TaskWrapper.TaskEngine
{
    /// <summary>
    /// Where a transfer reads from; only the options of the chosen source are used.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct TransferSourceOptions
    {
        public TransferSourceType source;
        public ScannerOptions scannerOptions;
        public SuperScannerOptions superScannerOptions;
        public FileSourceOptions fileOptions;
        public MemorySourceOptions memoryOptions;
    }
}
