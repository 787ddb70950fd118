namespace Scan.Viewer;

/// <summary>
/// What the viewer shows: the image coming in, the image going out, the image to work on, or
/// nothing.
/// </summary>
public enum ViewerStateType
{
    Importing,
    Exporting,
    Idle,
    Empty
}
