/*
 * Gives each supported UI language a culture name and a list label, with None treated as English.
 * Anything unknown is logged and also resolved to English. The two switches cover the same
 * languages in the same order and must be kept in step when a language is added.
 */
using CtxLog;
using Scan.DataTypes.Enums;

namespace Scan.ExtensionMethods
{
    public static class LanguageExtensions
    {
        /// <summary>
        /// Returns a language-region culture tag, and each language is tied to a single region, for
        /// example Portuguese to pt-PT and Spanish to es-ES.
        /// </summary>
        public static string IsoName(this LanguageType language)
        {
            switch (language)
            {
                case LanguageType.ChineseSimplified:
                    return "zh-CN";
                case LanguageType.English:
                // None shares the English result, so an unset language resolves to en-US without
                // logging.
                case LanguageType.None:
                    return "en-US";
                case LanguageType.French:
                    return "fr-FR";
                case LanguageType.German:
                    return "de-DE";
                case LanguageType.Italian:
                    return "it-IT";
                case LanguageType.Japanese:
                    return "ja-JP";
                case LanguageType.Korean:
                    return "ko-KR";
                case LanguageType.Polish:
                    return "pl-PL";
                case LanguageType.Portuguese:
                    return "pt-PT";
                case LanguageType.Russian:
                    return "ru-RU";
                case LanguageType.Spanish:
                    return "es-ES";
                case LanguageType.Turkish:
                    return "tr-TR";
                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown language: {language}");
                    return "en-US";
            }
        }

        /// <summary>
        /// Each label puts the language's own name first and its English name in parentheses, so
        /// users can find their language whatever UI language is active.
        /// </summary>
        public static string Text(this LanguageType language)
        {
            switch (language)
            {
                case LanguageType.ChineseSimplified:
                    // These labels are literal strings rather than resource lookups, so they do
                    // not change with the UI culture.
                    return "中文 (Chinese)";
                case LanguageType.English:
                case LanguageType.None:
                    return "English (English)";
                case LanguageType.French:
                    return "Français (French)";
                case LanguageType.German:
                    return "Deutsch (German)";
                case LanguageType.Italian:
                    return "Italiano (Italian)";
                case LanguageType.Japanese:
                    return "日本語 (Japanese)";
                case LanguageType.Korean:
                    return "한국인 (Korean)";
                case LanguageType.Polish:
                    return "Polski (Polish)";
                case LanguageType.Portuguese:
                    return "Português (Portuguese)";
                case LanguageType.Russian:
                    return "Русский (Russian)";
                case LanguageType.Spanish:
                    return "Español (Spanish)";
                case LanguageType.Turkish:
                    return "Türkçe (Turkish)";
                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown language: {language}");
                    return "English (English)";
            }
        }
    }
}
