using System.Runtime.InteropServices;

namespace TELSALIA.Logic.TaskWrapper.Memory
{
    /// <summary>
    /// The file that backs the engine's image memory.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct MemoryWriterOptions
    {
        [MarshalAs(UnmanagedType.LPWStr)]
        public string cachePath;
    }
}
