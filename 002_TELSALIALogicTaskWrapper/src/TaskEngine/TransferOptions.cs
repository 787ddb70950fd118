using System.Runtime.InteropServices;
using TELSALIA.Logic.TaskWrapper.Filter;
using TELSALIA.Logic.TaskWrapper.Memory;

namespace TELSALIA.Logic.TaskWrapper.TaskEngine
{
    /// <summary>
    /// Everything one transfer, pick or detect call needs: source, target, filters and the memory
    /// cache files.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct TransferOptions
    {
        public TransferType transferType;
        public TransferSourceOptions sourceOptions;
        public TransferTargetOptions targetOptions;
        public FilterCollectionOptions filterOptions;
        public MemoryWriterOptions memoryWriterOptions;
        public MemoryWriterOptions scaledMemoryWriterOptions;

        /// <summary>
        /// A filtered transfer from the scanner into memory with neutral filters.
        /// </summary>
        public static TransferOptions Default => new TransferOptions
        {
            transferType = TransferType.Filtered,
            sourceOptions = new TransferSourceOptions { source = TransferSourceType.Scanner },
            targetOptions = new TransferTargetOptions { target = TransferTargetType.Memory },
            filterOptions = FilterCollectionOptions.Default,
        };
    }
}
