namespace TELSALIA.Logic.TaskWrapper.Filter
{
    /// <summary>
    /// Pixels cut from each side of the image.
    /// </summary>
    public struct FilterCropOptions
    {
        public int left;
        public int right;
        public int top;
        public int bottom;
    }
}
