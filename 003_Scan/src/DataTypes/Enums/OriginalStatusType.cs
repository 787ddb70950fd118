namespace Scan.DataTypes.Enums;

/// <summary>
/// Where the original (the paper) is in the scanner, as the scanner reports it.
/// </summary>
public enum OriginalStatusType
{
    ReadyLoaded,
    ReadyPaperMoved,
    ReadyAtEnd,
    NotReadyOriginalPositionUnknown,
    NotReadyPaperJam,
    BackMovingToEndLeft,
    BackMovingToEndRight,
    BackMovingToStartLeft,
    BackMovingToStartRight,
    CommunicationError
}
