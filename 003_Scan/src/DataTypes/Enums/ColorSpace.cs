namespace Scan.DataTypes.Enums;

/// <summary>
/// The colour space an image is converted to; Device keeps the scanner's own colours.
/// </summary>
public enum ColorSpace
{
    sRGB,
    Adobe,
    ProPhoto,
    Device
}
