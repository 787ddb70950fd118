using TELSALIA.Logic.OS;

namespace Scan.ExtensionMethods;

public static class DoubleExtensions
{
    /// <summary>
    /// A size in MB with one decimal in the UI language's number format, e.g. "12.5 MB".
    /// </summary>
    public static string MbToText(this double sizeMb)
    {
        return string.Format(Culture.UICulture, "{0:0.0} MB", sizeMb);
    }
}
