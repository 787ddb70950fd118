using System.Collections.Generic;
using System.Linq;
using TELSALIA.Logic.TaskWrapper.PInvoke.Types;

namespace Scan.ExtensionMethods;

public static class RGBQUADExtensions
{
    /// <summary>
    /// The palette as hex colours, e.g. "#FF0000,#00FF00".
    /// </summary>
    public static string Text(this IEnumerable<RGBQUAD> palette)
    {
        return string.Join(",", palette.Select(x => $"#{x.rgbRed:X2}{x.rgbGreen:X2}{x.rgbBlue:X2}"));
    }
}
