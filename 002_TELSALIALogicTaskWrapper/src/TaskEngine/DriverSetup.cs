namespace TELSALIA.Logic.TaskWrapper.TaskEngine
{
    /// <summary>
    /// Which driver the engine opens: the connected scanner or the demo scanner that serves the
    /// demo image.
    /// </summary>
    public enum DriverSetup
    {
        Scanner = 0,
        Demo = 1
    }
}
