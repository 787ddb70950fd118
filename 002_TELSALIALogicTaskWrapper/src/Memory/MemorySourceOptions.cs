using System.Runtime.InteropServices;

namespace TELSALIA.Logic.TaskWrapper.Memory
{
    /// <summary>
    /// The part of the memory image a transfer reads, as fractions of its width and length; an
    /// empty crop reads the whole image.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MemorySourceOptions
    {
        public float cropX;
        public float cropY;
        public float cropWidth;
        public float cropLength;
    }
}
