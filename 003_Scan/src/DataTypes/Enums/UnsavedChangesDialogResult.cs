namespace Scan.DataTypes.Enums;

/// <summary>
/// The answer to the unsaved changes question.
/// </summary>
public enum UnsavedChangesDialogResult
{
    SaveAndProceed,
    Proceed,
    Cancel
}
