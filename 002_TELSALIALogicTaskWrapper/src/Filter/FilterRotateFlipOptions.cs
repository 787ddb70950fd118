using System.Runtime.InteropServices;

namespace TELSALIA.Logic.TaskWrapper.Filter
{
    /// <summary>
    /// Rotation by a multiple of 90 degrees, mirroring, and a fine alignment angle.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FilterRotateFlipOptions
    {
        public int degrees;
        [MarshalAs(UnmanagedType.I1)]
        public bool mirror;
        public float alignmentAngle;
    }
}
