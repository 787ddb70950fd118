using System.Runtime.InteropServices;

namespace TELSALIA.Logic.TaskWrapper.PInvoke.Types
{
    /// <summary>
    /// One palette entry, in the byte order of the Windows RGBQUAD.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RGBQUAD
    {
        public byte rgbBlue;
        public byte rgbGreen;
        public byte rgbRed;
        public byte rgbReserved;
    }
}
