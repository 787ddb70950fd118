using System;
using System.Windows;
using System.Windows.Controls;
using TELSALIA.Logic.OS;
using Scan.DataTypes.Enums;
using Scan.Helpers;
using Scan.State;

namespace Scan.UserControls.MainWindowPanels;

/// <summary>
/// The right column: scan (F2), batch scanning in RD mode, open a file, the position view with the laser heights, and the
/// viewer actions at the bottom.
/// </summary>
public partial class RightPanel : UserControl, IUpdatingPanel
{
    public RightPanel()
    {
        InitializeComponent();
        ScanButton.ToolTip = string.Format(Culture.UICulture, CompositeFormatResources.KeyboardShortcut, "F2");
    }

    private SharedState? state;
    public SharedState? State
    {
        get => state;
        set
        {
            state = value;
            ViewerActionPanel.State = value;
        }
    }

    public void OnSettingsUpdated(object? sender, EventArgs e)
    {
        ViewerActionPanel.OnSettingsUpdated(sender ?? this, e);
        if (State is null)
            return;

        // The window stays usable while the oscilloscope runs; no other transfer may start then, and
        // the position panel with its stop button stays open.
        var idle = State.ActionState == ActionState.Idle;
        // A scan needs a chosen preset, so it never goes out with an opened file's output settings.
        ScanButton.IsEnabled = idle && !string.IsNullOrEmpty(State.Settings.Current.Task.Preset);
        OpenFileButton.IsEnabled = idle;
        PositionButton.IsEnabled = idle;
        // Batch scanning is a research and development function.
        BatchCheckBox.Visibility = State.Settings.RD.Enabled ? Visibility.Visible : Visibility.Collapsed;
        BatchCheckBox.IsEnabled = idle;
        BatchCheckBox.IsChecked = State.Settings.RD.Batch;
        // The position button shows whether its panel is open; clicking it again closes it.
        PositionButton.IsChecked = State.SettingsPanelState == SettingsPanelState.Position;
    }

    /// <summary>
    /// Public, because the main window's F2 key clicks it too.
    /// </summary>
    public void ScanButtonClick(object sender, RoutedEventArgs e)
    {
        State?.Events.SendScanPressed(this);
    }

    private void OpenFileButton_Click(object sender, RoutedEventArgs e)
    {
        State?.Events.SendOpenFilePressed(this);
    }

    private void BatchCheckBox_Click(object sender, RoutedEventArgs e)
    {
        if (State is not null)
            State.Settings.RD.Batch = BatchCheckBox.IsChecked == true;
    }

    private void PositionButton_Click(object sender, RoutedEventArgs e)
    {
        if (State is null)
            return;

        State.SetSettingsPanelState(State.SettingsPanelState == SettingsPanelState.Position
                                        ? SettingsPanelState.Off
                                        : SettingsPanelState.Position);
        State.Update.SendSettingsUpdated(UpdateType.Refresh);
    }
}
