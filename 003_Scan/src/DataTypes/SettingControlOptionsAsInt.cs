namespace Scan.DataTypes;

/// <summary>
/// The range, step, default and value of a whole-number slider setting.
/// </summary>
public class SettingControlOptionsAsInt
{
    public int Default { get; set; }
    public int Min { get; set; }
    public int Max { get; set; }
    public int Inc { get; set; }
    public int Value { get; set; }
}
