namespace Ctx.Errors
{
    /// <summary>
    /// The category held in the top two bits of a result code. OK results have None.
    /// </summary>
    public enum CtxErrorCategory
    {
        None = 0,
        Warning = 1,
        Error = 2,
        Critical = 3
    }
}
