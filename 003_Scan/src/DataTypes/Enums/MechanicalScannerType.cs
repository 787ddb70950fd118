namespace Scan.DataTypes.Enums;

/// <summary>
/// How a scanner moves the original past the camera.
/// </summary>
public enum MechanicalScannerType
{
    TableCCD,
    FeedCCD,
    FeedCIS
}
