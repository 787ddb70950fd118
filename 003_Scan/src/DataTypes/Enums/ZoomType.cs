namespace Scan.DataTypes.Enums;

/// <summary>
/// A zoom request from the viewer buttons.
/// </summary>
public enum ZoomType
{
    Selection,
    CurrentlyShown
}
