using System.Runtime.InteropServices;

namespace TELSALIA.Logic.TaskWrapper.Scanner
{
    /// <summary>
    /// The height of the original under one laser pair.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct LaserHeight
    {
        [MarshalAs(UnmanagedType.I1)]
        public bool trusted;
        public float heightInch;
    }

    /// <summary>
    /// The last heights measured by the lasers AB, BC, CD, DE and EF, in that order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct LaserMetaData
    {
        public const int LaserCount = 5;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = LaserCount)]
        public LaserHeight[] lasers;

        public static LaserMetaData Default => new LaserMetaData { lasers = new LaserHeight[LaserCount] };
    }
}
