using System.Runtime.InteropServices;
using TELSALIA.Logic.TaskWrapper.File;

namespace TELSALIA.Logic.TaskWrapper.TaskEngine
{
    /// <summary>
    /// Where a transfer writes to. The file fields are used for the File target only.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct TransferTargetOptions
    {
        public TransferTargetType target;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string outputPath;
        public DocumentFormatType format;
        [MarshalAs(UnmanagedType.I1)]
        public bool overwrite;
        [MarshalAs(UnmanagedType.I1)]
        public bool saveAs16Bit;

        /// <summary>
        /// Compression of colour and grayscale pages, and of black-and-white pages.
        /// </summary>
        public CompressionType compression;
        public CompressionType bwCompression;

        /// <summary>
        /// JPEG quality, PNG level or PDF lossy quality, as the format needs.
        /// </summary>
        public int quality;
        public Jpeg2000CompressionModeType jpeg2000Mode;
        public int jpeg2000Ratio;
        public int jpeg2000Size;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string metaSoftware;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string metaMake;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string metaModel;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string metaDescription;
    }
}
