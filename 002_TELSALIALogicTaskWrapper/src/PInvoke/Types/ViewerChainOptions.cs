using System;
using System.Runtime.InteropServices;

namespace TELSALIA.Logic.TaskWrapper.PInvoke.Types
{
    /// <summary>
    /// A chain that renders the memory image into a window of width by length pixels. The engine
    /// writes the chain's handle, which DestroyViewerChain takes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ViewerChainOptions
    {
        public IntPtr window;
        public int width;
        public int length;
        public IntPtr handle;
    }
}
