using System.Runtime.InteropServices;

namespace TELSALIA.Logic.TaskWrapper.File
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct FilePathOptions
    {
        [MarshalAs(UnmanagedType.LPWStr)]
        public string inputPath;

        /// <summary>
        /// Where the profile embedded in the input file is written.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)]
        public string outputIccPath;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct FileSourceOptions
    {
        public FilePathOptions pathOptions;
    }
}
