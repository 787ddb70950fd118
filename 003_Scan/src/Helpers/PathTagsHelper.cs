using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TELSALIA.Logic.IO.FileSystem;

namespace Scan.Helpers
{
    /// <summary>
    /// Folder and file name templates with tags in angle brackets, e.g. "&lt;MyPictures&gt;\Scans" or
    /// "Scan &lt;Date&gt; &lt;001&gt;". A tag is a PathTagType name in any case, or the auto count: one to
    /// nine digits, whose number is the width and whose value is the first count, so "&lt;001&gt;" counts
    /// 001, 002 ... 999. Only a file name may hold an auto count, and only one.
    /// </summary>
    public static class PathTagsHelper
    {
        private static readonly Regex TagRegex = new Regex("<([^<>]*)>");

        /// <summary>
        /// Characters Windows refuses in a path besides the tag brackets; a file name also refuses
        /// the separators and the colon.
        /// </summary>
        private const string InvalidPathChars = "\"<>|*?";
        private const string InvalidFilenameChars = InvalidPathChars + "\\/:";

        /// <summary>
        /// The first fault of the template's tags, or null when they are all valid.
        /// </summary>
        public static PathTagsError? GetError(string template, bool isFilename)
        {
            var autoCounts = 0;
            foreach (Match match in TagRegex.Matches(template))
            {
                var tag = match.Groups[1].Value;
                if (tag.Length == 0)
                    return PathTagsError.EmptyTag;

                if (IsAutoCount(tag))
                {
                    if (!isFilename)
                        return PathTagsError.AutoCountInDirectory;
                    if (++autoCounts > 1)
                        return PathTagsError.MultipleAutoCount;
                }
                else if (ParseTag(tag) == null)
                {
                    return PathTagsError.UnknownTag;
                }
            }

            return null;
        }

        /// <summary>
        /// True when the tags are valid and the text around them is a legal folder or file name.
        /// </summary>
        public static bool IsValid(string template, bool isFilename)
        {
            if (GetError(template, isFilename) != null)
                return false;

            var text = TagRegex.Replace(template, "");
            var invalidChars = isFilename ? InvalidFilenameChars : InvalidPathChars;
            if (text.Any(c => c < ' ' || invalidChars.Contains(c)))
                return false;

            return isFilename || FileUtility.IsLegalFileName(text);
        }

        /// <summary>
        /// Replaces every tag but the auto count with its value at the given time.
        /// </summary>
        public static string Resolve(string template, DateTime time)
        {
            return TagRegex.Replace(template, match =>
            {
                var tag = ParseTag(match.Groups[1].Value);
                return tag == null ? match.Value : TagValue(tag.Value, time);
            });
        }

        public static bool HasAutoCount(string template)
        {
            return TagRegex.Matches(template).Any(x => IsAutoCount(x.Groups[1].Value));
        }

        /// <summary>
        /// Replaces the auto count by the first count whose file does not exist yet. Without an auto
        /// count the error is NoAutoCount; when every count up to the width's limit exists, it is
        /// AutoCountLimitReached. The path is returned only without an error.
        /// </summary>
        public static PathTagsError? ResolveAutoCount(string folder, string filename, string extension, out string path)
        {
            path = "";
            var match = TagRegex.Matches(filename).FirstOrDefault(x => IsAutoCount(x.Groups[1].Value));
            if (match == null)
                return PathTagsError.NoAutoCount;

            var width = match.Groups[1].Value.Length;
            var limit = (int)Math.Pow(10, width) - 1;
            for (var count = int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture); count <= limit; count++)
            {
                var name = filename.Substring(0, match.Index) + count.ToString("D" + width, CultureInfo.InvariantCulture)
                    + filename.Substring(match.Index + match.Length);
                var candidate = Path.Combine(folder, name + extension);
                if (!File.Exists(candidate))
                {
                    path = candidate;
                    return null;
                }
            }

            return PathTagsError.AutoCountLimitReached;
        }

        /// <summary>
        /// At most nine digits, so every count fits an int.
        /// </summary>
        private static bool IsAutoCount(string tag)
        {
            return tag.Length is > 0 and <= 9 && tag.All(c => c >= '0' && c <= '9');
        }

        private static PathTagType? ParseTag(string tag)
        {
            foreach (var type in Enum.GetValues<PathTagType>())
            {
                if (type.ToString().Equals(tag, StringComparison.OrdinalIgnoreCase))
                    return type;
            }

            return null;
        }

        /// <summary>
        /// Date and time use no colon, so they are valid in a file name, e.g. "2024-05-31" and
        /// "142500"; month and day names follow the UI language.
        /// </summary>
        private static string TagValue(PathTagType tag, DateTime time)
        {
            var culture = TELSALIA.Logic.OS.Culture.UICulture;
            return tag switch
            {
                PathTagType.Date => time.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                PathTagType.Time => time.ToString("HHmmss", CultureInfo.InvariantCulture),
                PathTagType.YearWithoutCentury => time.ToString("yy", CultureInfo.InvariantCulture),
                PathTagType.Year => time.ToString("yyyy", CultureInfo.InvariantCulture),
                PathTagType.MonthNumeric => time.ToString("MM", CultureInfo.InvariantCulture),
                PathTagType.MonthAbbreviated => culture.DateTimeFormat.GetAbbreviatedMonthName(time.Month),
                PathTagType.MonthFull => culture.DateTimeFormat.GetMonthName(time.Month),
                PathTagType.DayNumeric => time.ToString("dd", CultureInfo.InvariantCulture),
                PathTagType.DayAbbreviated => culture.DateTimeFormat.GetAbbreviatedDayName(time.DayOfWeek),
                PathTagType.DayFull => culture.DateTimeFormat.GetDayName(time.DayOfWeek),
                PathTagType.Hour24 => time.ToString("HH", CultureInfo.InvariantCulture),
                PathTagType.Hour12 => time.ToString("hh", CultureInfo.InvariantCulture),
                PathTagType.Minute => time.ToString("mm", CultureInfo.InvariantCulture),
                PathTagType.Second => time.ToString("ss", CultureInfo.InvariantCulture),
                PathTagType.User => Environment.UserName,
                PathTagType.Domain => Environment.UserDomainName,
                PathTagType.Machine => Environment.MachineName,
                PathTagType.MyPictures => Environment.GetFolderPath(Environment.SpecialFolder.MyPictures),
                _ => ""
            };
        }
    }
}
