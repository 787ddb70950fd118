using System.Globalization;
using System.Net.Mail;
using Scan.Helpers;

namespace Scan.ExtensionMethods;

/// <summary>
/// Numbers are parsed in the invariant culture, as the settings files write them; text that does
/// not parse gives null.
/// </summary>
public static class StringExtensions
{
    public static int? ParseInt(this string text)
    {
        return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : null;
    }

    public static float? ParseFloat(this string text)
    {
        return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : null;
    }

    public static double? ParseDouble(this string text)
    {
        return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : null;
    }

    /// <summary>
    /// The folder as it is when it is a legal path whose tags are all valid, else an empty string.
    /// </summary>
    public static string ParsePathOrTag(this string text)
    {
        return PathTagsHelper.IsValid(text, false) ? text : "";
    }

    /// <summary>
    /// The file name as it is when it is legal and its tags, at most one auto count among them, are
    /// valid, else an empty string.
    /// </summary>
    public static string ParseFilenameOrTag(this string text)
    {
        return PathTagsHelper.IsValid(text, true) ? text : "";
    }

    /// <summary>
    /// True only for one plain address, e.g. "a@b.com"; a display name or a list is not one.
    /// </summary>
    public static bool IsEmail(this string text)
    {
        return MailAddress.TryCreate(text, out var address) && address.Address == text;
    }
}
