using System.Runtime.InteropServices;

namespace TELSALIA.Logic.TaskWrapper.Filter
{
    /// <summary>
    /// The original found by the last size detection, in pixels at dpiX by dpiY.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FilterSizeDetectResult
    {
        [MarshalAs(UnmanagedType.I1)]
        public bool hasResult;
        public int left;
        public int right;
        public int top;
        public int bottom;
        public int dpiX;
        public int dpiY;

        public static FilterSizeDetectResult Default => new FilterSizeDetectResult();
    }
}
