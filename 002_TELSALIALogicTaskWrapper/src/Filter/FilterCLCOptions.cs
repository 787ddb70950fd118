using System.Runtime.InteropServices;

namespace TELSALIA.Logic.TaskWrapper.Filter
{
    /// <summary>
    /// Colour level correction: snap near-gray colours to gray and enhance white and black.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FilterCLCOptions
    {
        [MarshalAs(UnmanagedType.I1)]
        public bool snapToGray;
        public int whiteAdd;
        public int blackAdd;
    }
}
