/*
 * The program languages; None comes first, so default(LanguageType) is None, not English.
 */
namespace Scan.DataTypes.Enums;

/// <summary>
/// The program languages.
/// </summary>
public enum LanguageType
{
    None,
    English,
    ChineseSimplified,
    French,
    German,
    Italian,
    Japanese,
    Korean,
    Polish,
    Portuguese,
    Russian,
    Spanish,
    Turkish
}
