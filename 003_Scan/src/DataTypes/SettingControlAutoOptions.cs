namespace Scan.DataTypes;

/// <summary>
/// The automatic switch of a slider setting: whether it is on and whether it is on by default.
/// </summary>
public struct SettingControlAutoOptions
{
    public bool Value { get; set; }
    public bool Default { get; set; }
}
