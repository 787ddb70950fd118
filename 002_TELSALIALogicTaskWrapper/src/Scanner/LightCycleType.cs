namespace TELSALIA.Logic.TaskWrapper.Scanner
{
    /// <summary>
    /// The lamp cycle of one scan line: free running, or the lamps A, B and X in the given order.
    /// </summary>
    public enum LightCycleType
    {
        Free = 0,
        ABX = 1,
        TAB = 2,
        TABX = 3
    }
}
