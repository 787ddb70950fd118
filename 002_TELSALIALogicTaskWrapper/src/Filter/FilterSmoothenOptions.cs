namespace TELSALIA.Logic.TaskWrapper.Filter
{
    /// <summary>
    /// Blur; an amount of 0 is off.
    /// </summary>
    public struct FilterSmoothenOptions
    {
        public int radius;
        public int amount;
    }
}
