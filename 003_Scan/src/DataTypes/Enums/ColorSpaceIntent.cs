namespace Scan.DataTypes.Enums;

/// <summary>
/// How the white point is handled when converting between colour spaces.
/// </summary>
public enum ColorSpaceIntent
{
    AdjustedWhitePoint,
    AbsoluteWhitePoint
}
