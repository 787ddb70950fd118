using System.Drawing;
using Scan.Helpers;

namespace Scan.Settings;

/// <summary>
/// What is drawn on the image in the viewer: the crop, in data coordinates, and the alignment
/// angle in degrees. An empty crop means none has been set.
/// </summary>
public class ViewerSettings
{
    public float Alignment { get; set; } = SettingsHelper.AlignmentDefault;
    public RectangleF Crop { get; set; } = RectangleF.Empty;

    /// <summary>
    /// Back to no crop and no alignment, for a new image.
    /// </summary>
    public void Reset()
    {
        Alignment = SettingsHelper.AlignmentDefault;
        Crop = RectangleF.Empty;
    }

    public ViewerSettings Clone() => (ViewerSettings)MemberwiseClone();
}
