using System.Runtime.InteropServices;

namespace TELSALIA.Logic.TaskWrapper.Filter
{
    /// <summary>
    /// The options of every filter of the imaging pipeline. A filter with neutral options leaves
    /// the image unchanged.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct FilterCollectionOptions
    {
        public FilterAutoSizeDetectOptions sizeDetectOptions;
        public FilterCropOptions cropOptions;
        public FilterRotateFlipOptions rotateFlipOptions;
        public FilterScaleOptions scaleOptions;
        public FilterCombineLightCyclesOptions combineLightCyclesOptions;
        public FilterLutOptions lutOptions;
        public FilterCSCOptions cscOptions;
        public FilterCLCOptions clcOptions;
        public FilterIccOptions iccOptions;
        public FilterSharpenOptions sharpenOptions;
        public FilterSmoothenOptions smoothenOptions;
        public FilterColorDepthOptions colorDepthOptions;
        public FilterDespeckleOptions despeckleOptions;
        public FilterHolefillOptions holefillOptions;

        public static FilterCollectionOptions Default => new FilterCollectionOptions
        {
            lutOptions = FilterLutOptions.Default,
            iccOptions = new FilterIccOptions { intent = IccRenderingIntentType.Relative },
            colorDepthOptions = new FilterColorDepthOptions { colorDepth = ImageTransfer.ColorDepthType.Color },
        };
    }
}
