namespace Scan.DataTypes.Enums;

/// <summary>
/// Where a scan narrower than the scanner sits across the scan width.
/// </summary>
public enum HorizontalAlignmentType
{
    Left,
    Center,
    Right
}
