namespace TELSALIA.Logic.TaskWrapper.File
{
    public enum CompressionType
    {
        Uncompressed = 0,
        Lzw = 1,
        Zip = 2,
        Jpeg = 3,
        Group4 = 4
    }
}
