namespace TELSALIA.Logic.TaskWrapper.Filter
{
    /// <summary>
    /// Fills white holes up to size pixels in black-and-white images; 0 is off.
    /// </summary>
    public struct FilterHolefillOptions
    {
        public int size;
    }
}
