namespace Scan.DataTypes;

/// <summary>
/// The range, step, default and value of a slider setting with decimals.
/// </summary>
public class SettingControlOptions
{
    public int Decimals { get; set; }
    public double Default { get; set; }
    public double Min { get; set; }
    public double Max { get; set; }
    public double Inc { get; set; }
    public double Value { get; set; }
}
