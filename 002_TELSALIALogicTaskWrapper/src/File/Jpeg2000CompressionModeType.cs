namespace TELSALIA.Logic.TaskWrapper.File
{
    public enum Jpeg2000CompressionModeType
    {
        Lossless = 0,
        FixedRatio = 1,
        FixedSize = 2
    }
}
