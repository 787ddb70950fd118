using System.Runtime.InteropServices;

namespace TELSALIA.Logic.TaskWrapper.Filter
{
    /// <summary>
    /// Resizes the image to width by length pixels; a side of 0 follows the other side's ratio.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FilterScaleOptions
    {
        [MarshalAs(UnmanagedType.I1)]
        public bool enabled;
        public int width;
        public int length;
    }
}
