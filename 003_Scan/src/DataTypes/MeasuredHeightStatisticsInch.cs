namespace Scan.DataTypes;

/// <summary>
/// Average and maximum of the trusted laser heights, in inch, over all lasers and over the
/// selected ones.
/// </summary>
public struct MeasuredHeightStatisticsInch
{
    public float Average { get; set; }
    public float AverageSelected { get; set; }
    public float Max { get; set; }
    public float MaxSelected { get; set; }
}
