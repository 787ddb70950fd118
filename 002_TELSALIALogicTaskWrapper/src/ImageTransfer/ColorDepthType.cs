namespace TELSALIA.Logic.TaskWrapper.ImageTransfer
{
    public enum ColorDepthType
    {
        BW = 0,
        Grayscale = 1,
        Indexed = 2,
        Color = 3,
        Grayscale16bit = 4,
        Color16bit = 5
    }
}
