/*
 * One printer found on the network, in the fixed Unicode layout that NetworkPrinterList.items
 * repeats.
 */
using System.Runtime.InteropServices;

namespace TELSALIA.Logic.TaskWrapper.Printer
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct NetworkPrinterItem
    {
        /// <summary>
        /// An inline buffer of 64 characters; a longer string is cut to fit.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string ipAddress;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string name;
    }
}
