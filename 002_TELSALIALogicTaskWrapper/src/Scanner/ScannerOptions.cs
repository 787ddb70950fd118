using System.Runtime.InteropServices;

namespace TELSALIA.Logic.TaskWrapper.Scanner
{
    /// <summary>
    /// The scan area in 1/1200 inch, and the resolution. A length of 0 scans to the end of the
    /// original.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct ScannerOptions
    {
        public int width;
        public int length;
        public int xOffset;
        public int yOffset;
        public int xDpi;
        public int yDpi;

        /// <summary>
        /// Folder for the raw debug data of a RawDebug transfer; empty for none.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pathEnableDebugInfo;

        /// <summary>
        /// Where a table scanner moves the table while it scans.
        /// </summary>
        public TableMoveType tableMoveWhileScanning;
    }
}
