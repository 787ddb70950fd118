namespace TELSALIA.Logic.TaskWrapper.File
{
    public enum DocumentFormatType
    {
        Tiff = 0,
        BigTiff = 1,
        Bmp = 2,
        Dwf = 3,
        Jpeg = 4,
        Jpeg2000 = 5,
        Pdf = 6,
        PdfA = 7,
        Png = 8
    }
}
