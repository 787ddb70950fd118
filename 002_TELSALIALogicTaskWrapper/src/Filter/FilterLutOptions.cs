using System.Runtime.InteropServices;

namespace TELSALIA.Logic.TaskWrapper.Filter
{
    /// <summary>
    /// The tone curve: channel gammas, brightness and contrast, black and white point, gamma and
    /// inversion.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FilterLutOptions
    {
        public float red;
        public float green;
        public float blue;
        public int brightness;
        public int contrast;
        public int blackPoint;
        public int whitePoint;
        public float gamma;
        [MarshalAs(UnmanagedType.I1)]
        public bool negative;
        /// <summary>
        /// The trial gamma curve instead of the plain one.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool modifiedGamma;

        public static FilterLutOptions Default => new FilterLutOptions
        {
            red = 1.0f,
            green = 1.0f,
            blue = 1.0f,
            whitePoint = 255,
            gamma = 1.0f,
        };
    }
}
