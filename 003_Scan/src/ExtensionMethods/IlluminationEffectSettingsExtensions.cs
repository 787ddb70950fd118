/*
 * Copies illumination-effect and alpha settings into the light-cycle combine filter options,
 * negating the 3D effect value as the blend and picking the combine method from the
 * anti-reflection flag.
 */
using TELSALIA.Logic.TaskWrapper.Filter;
using Scan.Settings;

namespace Scan.ExtensionMethods
{
    public static class IlluminationEffectSettingsExtensions
    {
        public static void FillOptions(this IlluminationEffectSettings settings, ref FilterCombineLightCyclesOptions options,
            AlphaSettings alpha)
        {
            options.blend = -settings.Effect3D;
            options.method = alpha.AntiReflection ? CombineLightCyclesMethod.AntiReflection : CombineLightCyclesMethod.AverageRound;
        }
    }
}
