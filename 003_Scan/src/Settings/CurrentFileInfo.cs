using System.IO;

namespace Scan.Settings;

/// <summary>
/// The file the image came from or was last saved to, and the image's size in pixels.
/// </summary>
public class CurrentFileInfo
{
    public string Path { get; set; } = "";
    public int Dpi { get; set; }
    /// <summary>
    /// True for an opened file: its scan settings cannot be changed any more.
    /// </summary>
    public bool IsFile { get; set; }
    public bool Is16Bit { get; set; }
    public FileFormatType FileFormat { get; set; }
    public int Width { get; set; }
    public int Height { get; set; }
    public double SizeMb { get; set; }

    public CurrentFileInfo Clone() => (CurrentFileInfo)MemberwiseClone();

    /// <summary>
    /// Takes the image size from the engine, from the last import for an opened file and from the
    /// last save otherwise, and the size on disk of the file at Path (0 when there is none).
    /// </summary>
    public void FillInfo(SharedState state, bool isOpenFile)
    {
        int width, height;
        if (isOpenFile)
            state.Task.GetLastImportImageSize(out width, out height);
        else
            state.Task.GetLastSavedImageSize(out width, out height);
        Width = width;
        Height = height;

        SizeMb = File.Exists(Path) ? new FileInfo(Path).Length / (1024.0 * 1024.0) : 0;
    }
}
