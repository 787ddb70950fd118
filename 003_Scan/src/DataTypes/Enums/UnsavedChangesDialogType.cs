namespace Scan.DataTypes.Enums;

/// <summary>
/// The action that asks about unsaved changes before it goes on.
/// </summary>
public enum UnsavedChangesDialogType
{
    CloseProgram,
    OpenFile,
    Scan,
    SendEmail,
    CloseImage,
    Shutdown,
    Sleep
}
