namespace TELSALIA.Logic.TaskWrapper.Filter
{
    public enum CombineLightCyclesMethod
    {
        AverageRound = 0,
        AntiReflection = 1
    }

    /// <summary>
    /// How the images of the lamp cycles are merged into one; blend weighs the 3D effect.
    /// </summary>
    public struct FilterCombineLightCyclesOptions
    {
        public int blend;
        public CombineLightCyclesMethod method;
    }
}
