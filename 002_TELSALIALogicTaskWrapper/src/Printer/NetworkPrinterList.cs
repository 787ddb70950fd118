using System.Runtime.InteropServices;

namespace TELSALIA.Logic.TaskWrapper.Printer
{
    /// <summary>
    /// The printers found on the network; the first count items are real.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct NetworkPrinterList
    {
        public const int MaxItems = 32;

        public int count;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxItems)]
        public NetworkPrinterItem[] items;
    }
}
