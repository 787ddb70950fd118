using CtxLog;
using Scan.DataTypes.Enums;

namespace Scan.Helpers
{
    /// <summary>
    /// Lengths are kept in internal units of 1/1200 inch, the scanner's base resolution; these
    /// convert them to and from inch and mm. An unknown unit is logged and treated as inch.
    /// </summary>
    public static class UnitsHelper
    {
        private const float UnitsPerInch = 1200f;
        private const float MmPerInch = 25.4f;

        /// <summary>
        /// Converts a value in the given unit to internal units, e.g. 1 inch gives 1200.
        /// </summary>
        public static float FromUnits(float value, UnitType unit)
        {
            return value * UnitsPerInch / UnitSize(unit);
        }

        /// <summary>
        /// Converts internal units to the given unit, e.g. 4800 gives 4 inch or 101.6 mm.
        /// </summary>
        public static float ToUnits(float value, UnitType unit)
        {
            return value * UnitSize(unit) / UnitsPerInch;
        }

        public static float ChangeUnits(float value, UnitType from, UnitType to)
        {
            return ToUnits(FromUnits(value, from), to);
        }

        /// <summary>
        /// How many of the unit make one inch.
        /// </summary>
        private static float UnitSize(UnitType unit)
        {
            switch (unit)
            {
                case UnitType.inch:
                    return 1f;
                case UnitType.mm:
                    return MmPerInch;
                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown unit: {unit}");
                    return 1f;
            }
        }
    }
}
