using System.Runtime.InteropServices;

namespace TELSALIA.Logic.TaskWrapper.ImageTransfer
{
    /// <summary>
    /// The status of a transfer and, when it failed, the engine's text about it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct ImageTransferResult
    {
        public uint result;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string errorText;
    }
}
