namespace Scan.DataTypes.CustomEventArgs;

/// <summary>
/// The viewer's zoom factor, 1 being 100%.
/// </summary>
public class ZoomChangedEventArgs : EventArgs
{
    public float Zoom { get; set; }
}
