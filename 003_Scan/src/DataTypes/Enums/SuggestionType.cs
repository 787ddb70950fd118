namespace Scan.DataTypes.Enums;

/// <summary>
/// Hints found by detection and shown over the image.
/// </summary>
[Flags]
public enum SuggestionType
{
    None = 0,
    Overexposure = 1
}
