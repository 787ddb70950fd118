namespace Scan.DataTypes.Enums;

/// <summary>
/// How a dialog button is shown.
/// </summary>
public enum ButtonState
{
    Collapsed,
    Disabled,
    Primary,
    Secondary,
    Warning
}
