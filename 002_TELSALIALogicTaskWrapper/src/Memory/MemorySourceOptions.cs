using System.Runtime.InteropServices;

namespace TELSALIA.Logic.TaskWrapper.Memory
{
    /// <summary>
    /// The part of the memory image a transfer reads, in its pixels, straightened by turning it
    /// by alignmentAngle degrees; an empty crop reads the whole image.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MemorySourceOptions
    {
        public float cropX;
        public float cropY;
        public float cropWidth;
        public float cropLength;
        public float alignmentAngle;
    }
}
