/*
 * Event data carrying a requested ZoomType, not a numeric zoom factor.
 */
using Scan.DataTypes.Enums;

namespace Scan.DataTypes.CustomEventArgs;

public class ZoomRequestedEventArgs : EventArgs
{
    public ZoomType Zoom { get; set; }
}
