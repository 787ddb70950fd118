using System.Runtime.InteropServices;

namespace TELSALIA.Logic.TaskWrapper.Scanner
{
    /// <summary>
    /// The scan settings beyond the scan area: lamps, exposure and speed.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SuperScannerOptions
    {
        public LightCycleType lightCycle;
        public int exposuresPerLine;
        public int speedLimit;
        [MarshalAs(UnmanagedType.I1)]
        public bool ale;
        [MarshalAs(UnmanagedType.I1)]
        public bool scanAs16Bit;
        [MarshalAs(UnmanagedType.I1)]
        public bool antiAliasing;
    }
}
