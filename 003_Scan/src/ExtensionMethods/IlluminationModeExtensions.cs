/*
 * Translates the application's illumination mode into the scanner task layer's light-cycle type.
 */
using Scan.DataTypes.Enums;
using TELSALIA.Logic.TaskWrapper.Scanner;

namespace Scan.ExtensionMethods
{
    public static class IlluminationModeExtensions
    {
        public static LightCycleType ToTask(this IlluminationMode mode)
        {
            switch (mode)
            {
                case IlluminationMode.White:
                    return LightCycleType.Free;
                // AX maps to the ABX cycle type; the names differ between the two enums.
                case IlluminationMode.AX:
                    return LightCycleType.ABX;
                case IlluminationMode.TAB:
                    return LightCycleType.TAB;
                case IlluminationMode.TABX:
                    return LightCycleType.TABX;
                // Any unlisted mode falls back to Free, the same as White, and nothing is logged.
                default:
                    return LightCycleType.Free;
            }
        }
    }
}
