namespace Scan.DataTypes.Enums;

/// <summary>
/// Original states that also count as ready.
/// </summary>
[Flags]
public enum IsReadyOptions
{
    None = 0,
    AllowMoved = 1,
    AllowUnknown = 2
}
