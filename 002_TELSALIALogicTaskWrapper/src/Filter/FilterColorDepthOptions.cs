using System.Runtime.InteropServices;
using TELSALIA.Logic.TaskWrapper.ImageTransfer;
using TELSALIA.Logic.TaskWrapper.PInvoke.Types;

namespace TELSALIA.Logic.TaskWrapper.Filter
{
    public enum BwMethodType
    {
        Threshold = 0,
        ErrorDiffused = 1,
        Adaptive2006 = 2,
        Adaptive2012 = 3
    }

    public struct FilterBwaLevelOptions
    {
        public int level;
    }

    public struct FilterBwAdaptiveOptions
    {
        public FilterBwaLevelOptions bwa2006Options;
        public FilterBwaLevelOptions bwa2012Options;
    }

    public struct FilterBwThresholdOptions
    {
        public byte threshold;
    }

    /// <summary>
    /// The output colour depth; bwMethod and its options apply to BW, paletteSize and palette to Indexed.
    /// </summary>
    public struct FilterColorDepthOptions
    {
        public ColorDepthType colorDepth;
        public BwMethodType bwMethod;
        public int paletteSize;
        public FilterBwAdaptiveOptions bwAdaptiveOptions;
        public FilterBwThresholdOptions bwThresholdOptions;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public RGBQUAD[] palette;
    }
}
