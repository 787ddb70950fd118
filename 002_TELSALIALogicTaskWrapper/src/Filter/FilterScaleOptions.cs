using System.Runtime.InteropServices;

namespace TELSALIA.Logic.TaskWrapper.Filter
{
    /// <summary>
    /// Resizes the image by the factors across (width) and along (length) it, e.g. 0.5 halves a
    /// side; a factor of 0 follows the other side's factor.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FilterScaleOptions
    {
        [MarshalAs(UnmanagedType.I1)]
        public bool enabled;
        public float width;
        public float length;
    }
}
