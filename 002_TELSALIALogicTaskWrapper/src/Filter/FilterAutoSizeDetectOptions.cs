using System;

namespace TELSALIA.Logic.TaskWrapper.Filter
{
    /// <summary>
    /// None turns size detection off.
    /// </summary>
    public enum SizeDetectVersion
    {
        None = 0,
        v5 = 5
    }

    [Flags]
    public enum EdgeFlagsType
    {
        None = 0,
        Left = 1,
        Right = 2,
        Top = 4,
        Bottom = 8
    }

    public struct FilterEdgeDetectOptions
    {
        public EdgeFlagsType edgeFlags;
    }

    public struct FilterSizeDetect5Options
    {
        /// <summary>
        /// Border ignored by the detection on each side.
        /// </summary>
        public FilterCropOptions cropOptions;
        public FilterEdgeDetectOptions detectOptions;
    }

    public struct FilterAutoSizeDetectOptions
    {
        public SizeDetectVersion version;
        public FilterSizeDetect5Options sizeDetect5Options;
    }
}
