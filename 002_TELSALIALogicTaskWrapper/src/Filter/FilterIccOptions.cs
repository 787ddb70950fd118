using System.Runtime.InteropServices;

namespace TELSALIA.Logic.TaskWrapper.Filter
{
    public enum IccRenderingIntentType
    {
        Relative = 1,
        Absolute = 3
    }

    /// <summary>
    /// Colour management from the source profile to the target profile; empty paths turn it off.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct FilterIccOptions
    {
        [MarshalAs(UnmanagedType.LPWStr)]
        public string sourcePath;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string targetPath;
        public IccRenderingIntentType intent;
    }
}
