using System.Runtime.InteropServices;
using TELSALIA.Logic.TaskWrapper.ImageTransfer;

namespace TELSALIA.Logic.TaskWrapper.File
{
    [StructLayout(LayoutKind.Sequential)]
    public struct FilePageInfo
    {
        public ColorDepthType colorDepth;
        public int resolution;
        public int width;
        public int length;
    }

    /// <summary>
    /// The format of an image file and its pages; the first pageCount pages are real.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FileDocumentInfo
    {
        public const int MaxPages = 16;

        public DocumentFormatType format;
        public int pageCount;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxPages)]
        public FilePageInfo[] pages;

        public static FileDocumentInfo Default => new FileDocumentInfo { pages = new FilePageInfo[MaxPages] };
    }
}
