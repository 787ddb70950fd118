/*
 * A WPF panel that shows the open file's name, printed size and file size, with buttons that pass
 * save, print, email, close and delete requests to the shared state's event hub. OnSettingsUpdated
 * rebuilds the panel's visibility, enabled flags and info text from State. The constructor calls
 * it while State is still null, so the panel starts collapsed until it runs again after State is
 * set. Each click handler does nothing while State is null.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Scan.DataTypes.Enums;
using Scan.ExtensionMethods;
using Scan.Helpers;
using Scan.State;

namespace Scan.UserControls.MainWindowPanels;

public partial class FileActionPanel : UserControl, IUpdatingPanel
{
    public FileActionPanel()
    {
        InitializeComponent();
        OnSettingsUpdated(this, EventArgs.Empty);
    }

    #region Properties

    public SharedState? State { get; set; }

    #endregion


    #region Logic

    /// <summary>
    /// Returns true only when State exists, no action other than Idle is running, and data is
    /// loaded, so the panel hides during any ongoing action.
    /// </summary>
    public bool ShouldShow()
    {
        if (State is null)
            return false;

        if (State.ActionState != ActionState.Idle)
            return false;

        return State.Data.HasData();
    }

    #endregion


    #region Interface methods

    public void OnSettingsUpdated(object? sender, EventArgs e)
    {
        if (this.InDesignMode())
            return;

        // Visibility is set before the null check, so a panel without State is collapsed rather
        // than left in its previous state.
        Visibility = ShouldShow() ? Visibility.Visible : Visibility.Collapsed;

        if (State is null)
            return;

        // The whole panel is disabled while the Position settings panel is open, even when it
        // stays visible.
        IsEnabled = State.SettingsPanelState != SettingsPanelState.Position;

        var hasData           = State.Data.HasData();
        // The unexported-settings check is told whether the input is 16-bit, so the same settings
        // can count as unexported or not depending on the loaded data.
        var hasUnexportedData = State.Settings.HasUnexportedSettings(State.Data.Has16BitInput());

        // Save needs both loaded data and settings that differ from what was last exported; print,
        // close and delete need only data.
        SaveFileButton.IsEnabled    = hasData && hasUnexportedData;
        PrintButton.IsEnabled       = hasData;
        CloseFileButton.IsEnabled   = hasData;
        DeleteFileButton.IsEnabled  = hasData;
        FileInfoLabel.Text          = GetFilename() + Environment.NewLine + GetImageSizeText() + Environment.NewLine + GetFileSizeText();
    }

    private string GetFilename()
    {
        if (State is null)
            return "";

        // Spaces become non-breaking spaces so the label does not wrap a filename at its spaces.
        return Path.GetFileName(State.Settings.Temporary.CurrentFile.Path)
                   .Replace(" ", "\u00A0", StringComparison.OrdinalIgnoreCase);
    }

    private string GetImageSizeText()
    {
        if (State is null)
            return "";

        var res = State.Settings.ExportedCurrent.Task.Scan.Resolution;
        var units = State.Settings.System.Units;
        // The 1200f literal makes the arithmetic float, so the division does not truncate; for
        // example a width of 2400 at a resolution of 600 gives 4800, which ToUnits then converts
        // to the chosen display units.
        var width = 1200f * State.Settings.Temporary.CurrentFile.Width / res;
        var height = 1200f * State.Settings.Temporary.CurrentFile.Height / res;
        var w   = UnitsHelper.ToUnits(width, units);
        var h   = UnitsHelper.ToUnits(height, units);

        return units.FormatSize2D(w, h);
    }

    private string GetFileSizeText()
    {
        if (State is null)
            return "";

        return State.Settings.Temporary.CurrentFile.SizeMb.MbToText();
    }

    #endregion


    #region Events Handlers

    private void SaveFileButton_Click(object sender, RoutedEventArgs e)
    {
        if (State is null)
            return;

        // Save and delete close any open settings panel before raising their event, while print,
        // email and close leave it as it is.
        State.SetSettingsPanelState(SettingsPanelState.Off);
        State.Events.SendSavePressed(this);
    }

    private void PrintButton_Click(object sender, RoutedEventArgs e)
    {
        if (State is null)
            return;

        State.Events.SendPrintPressed(this);
    }

    private void EmailButton_Click(object sender, RoutedEventArgs e)
    {
        if (State is null)
            return;

        State.Events.SendEmailPressed(this);
    }

    private void CloseFileButton_Click(object sender, RoutedEventArgs e)
    {
        if (State is null)
            return;

        State.Events.SendCloseImagePressed(this);
    }

    private void DeleteFileButton_Click(object sender, RoutedEventArgs e)
    {
        if (State is null)
            return;

        State.SetSettingsPanelState(SettingsPanelState.Off);
        State.Events.SendDeleteFilePressed(this);
    }

    #endregion
}
