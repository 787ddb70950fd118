/*
 * Event data carrying the lamp levers' position; unset, it reads as UpUp.
 */
using Scan.DataTypes.Enums;

namespace Scan.DataTypes.CustomEventArgs;

public class LampLeverPositionChangedEventArgs : EventArgs
{
    public LampLeverPosition Position { get; set; }
}
