namespace TELSALIA.Logic.TaskWrapper.Filter
{
    /// <summary>
    /// Unsharp mask; an amount of 0 is off.
    /// </summary>
    public struct FilterSharpenOptions
    {
        public float radius;
        public int amount;
        public int threshold;
    }
}
