namespace TELSALIA.Logic.TaskWrapper.Filter
{
    /// <summary>
    /// Colour saturation change.
    /// </summary>
    public struct FilterCSCOptions
    {
        public int saturation;
    }
}
