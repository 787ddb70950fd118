/*
 * Reads the size of the image data held by the task and the sizes of the last saved and last
 * imported images, each returned through out-parameters. It also writes the viewer crop rectangle
 * into the current settings. The crop is set either to the full data area or to a given rectangle,
 * converted through the configured rotation and mirroring. Other members report whether data or an
 * opened file is present and whether the input is 16-bit, using data size and file state together.
 */
using TELSALIA.Logic.TaskWrapper;
using System.Drawing;

namespace Scan.State;

public class DataInfo
{
    private readonly ManagedTask task;
    private readonly AllSettings settings;

    public DataInfo(ManagedTask task, AllSettings settings)
    {
        this.task = task;
        this.settings = settings;
    }

    public Size GetDataSize()
    {
        task.GetMemoryDataSize(out var width, out var height);
        return new Size(width, height);
    }

    public void SetCrop()
    {
        var size = GetDataSize();
        settings.Current.Viewer.Crop = new RectangleF
        {
            X = 0,
            Y = 0,
            Width = size.Width,
            Height = size.Height
        };
    }

    /// <summary>
    /// The incoming rectangle is converted with ToRotatedCoordinates, using the rotation degrees
    /// and mirror flag from the current RotateFlip setting and the unrotated data size, before it
    /// is stored as the crop.
    /// </summary>
    public void SetCrop(RectangleF rect)
    {
        var size = GetDataSize();
        var rotationInfo = settings.Current.Task.RotateFlip.GetRotationInfo();
        var rotatedRect = rect.ToRotatedCoordinates(rotationInfo.DegreesRotation, rotationInfo.Mirror, size);
        Log.WriteLine(Log.Level.Debug, $"size.Width: {size.Width}, size.Height: {size.Height}, " +
                                       $"rect.X: {rect.X}, rect.Y: {rect.Y}, rect.Width: {rect.Width}, rect.Height: {rect.Height}, " +
                                       $"rotatedRect.X: {rotatedRect.X}, rotatedRect.Y: {rotatedRect.Y}, rotatedRect.Width: {rotatedRect.Width}, rotatedRect.Height: {rotatedRect.Height}");

        // A new RectangleF is built from the converted values, so the stored crop does not share
        // an instance with the conversion result.
        settings.Current.Viewer.Crop =
            new RectangleF(rotatedRect.X, rotatedRect.Y, rotatedRect.Width, rotatedRect.Height);
    }

    public Size GetLastSavedImageSize()
    {
        task.GetLastSavedImageSize(out var width, out var height);
        return new Size(width, height);
    }

    public Size GetLastImportImageSize()
    {
        task.GetLastImportImageSize(out var width, out var height);
        return new Size(width, height);
    }

    /// <summary>
    /// Size.IsEmpty is true only when both width and height are 0, so a size such as 0 by 480 still
    /// counts as data.
    /// </summary>
    public bool HasData() => !GetDataSize().IsEmpty;
    /// <summary>
    /// Both conditions must hold: the temporary current file must be a file and the task must hold
    /// data, so a file entry with a 0 by 0 size is not treated as open.
    /// </summary>
    public bool IsFileOpen() => settings.Temporary.CurrentFile.IsFile && HasData();

    public bool Has16BitInput()
    {
        // With a file open, the bit depth comes from the opened file itself; otherwise it comes
        // from the scan setting that requests 16-bit scanning.
        return IsFileOpen() ? settings.Temporary.OpenedFile.Is16Bit : settings.Current.Task.Scan.ScanAs16Bit;
    }
}
