namespace Scan.DataTypes.Enums;

/// <summary>
/// The colour depth and binarisation method of the output image.
/// </summary>
public enum ImageType
{
    Color,
    ColorIndexed,
    Grayscale,
    BwAdaptive2006,
    BwAdaptive2012,
    BwErrorDiffused,
    BwThreshold
}
