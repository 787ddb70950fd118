namespace TELSALIA.Logic.TaskWrapper.Filter
{
    /// <summary>
    /// Removes black specks up to size pixels from black-and-white images; 0 is off.
    /// </summary>
    public struct FilterDespeckleOptions
    {
        public int size;
    }
}
