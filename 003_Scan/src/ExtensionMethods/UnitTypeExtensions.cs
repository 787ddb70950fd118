using Scan.DataTypes.Enums;
using TELSALIA.Logic.OS;

namespace Scan.ExtensionMethods;

public static class UnitTypeExtensions
{
    /// <summary>
    /// Width by height in the unit, mm to one decimal and inch to two, in the UI language's number
    /// format, e.g. "841.0 x 1189.0 mm" or "33.11 x 46.81 in".
    /// </summary>
    public static string FormatSize2D(this UnitType unit, float width, float height)
    {
        return unit == UnitType.mm
            ? string.Format(Culture.UICulture, "{0:0.0} x {1:0.0} mm", width, height)
            : string.Format(Culture.UICulture, "{0:0.00} x {1:0.00} in", width, height);
    }
}
