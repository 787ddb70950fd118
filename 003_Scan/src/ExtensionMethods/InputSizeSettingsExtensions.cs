/*
 * Turns the user's scan-size settings into scanner source options and size-detection filter
 * options. Width and length come from manual values or automatic mode, and the horizontal offset
 * comes from the alignment rule. A percentage oversize then grows the manual dimensions around
 * their centre.
 */
using System;
using TELSALIA.Logic.TaskWrapper.Filter;
using TELSALIA.Logic.TaskWrapper.Scanner;
using Scan.Settings;

namespace Scan.ExtensionMethods
{
    public static class InputSizeSettingsExtensions
    {
        public static void FillSourceOptions(this InputSizeSettings settings, AlphaSettings alpha, 
            int maxWidth, ref ScannerOptions options)
        {
            options.width = settings.AutoWidth ? maxWidth : Convert.ToInt32(settings.Width);
            // The offset is computed before oversize is added, so the oversize step later shifts
            // it by half the extra width.
            options.xOffset = alpha.HorizontalAlignment.CalculateOffsetX(options.width, maxWidth);

            // Auto so that the system no longer has to scan the whole length of the bed 
            options.length = settings.AutoLength ? 0 : Convert.ToInt32(settings.Length);

            // Example: a manual width of 1000 with Oversize 10 gives factor 0.1 and extra 100, so
            // width becomes 1100 and xOffset moves 50 lower. Auto dimensions are skipped because
            // there is no fixed size to enlarge.
            if (settings.Oversize > 0)
            {
                float factor = settings.Oversize / 100.0f;

                if (!settings.AutoWidth)
                {
                    float extraWidth = options.width * factor;
                    options.width += (int)Math.Round(extraWidth);
                    options.xOffset -= (int)Math.Round(extraWidth / 2);

                }

                if (!settings.AutoLength)
                {
                    float extraLength = options.length * factor;
                    options.length += (int)Math.Round(extraLength);
                    // yOffset is not set in this method, so it is only adjusted relative to the
                    // value options already carried.
                    options.yOffset -= (int)Math.Round(extraLength / 2);

                }
            }
        }

        /// <summary>
        /// Sets up version 5 size detection, with a crop of 50 on every edge and no edge flags,
        /// only when either dimension is automatic. With both dimensions manual, the options stay
        /// as passed in.
        /// </summary>
        public static void FillAutoSizeDetectOptions(this InputSizeSettings settings, ref FilterAutoSizeDetectOptions options)
        {
            if (settings.AutoWidth || settings.AutoLength)
            {
                int crop = 50;
                options.version = SizeDetectVersion.v5;
                options.sizeDetect5Options.cropOptions.left = crop;
                options.sizeDetect5Options.cropOptions.right = crop;
                options.sizeDetect5Options.cropOptions.top = crop;
                options.sizeDetect5Options.cropOptions.bottom = crop;

                options.sizeDetect5Options.detectOptions.edgeFlags = EdgeFlagsType.None;
            }
        }
    }
}
