using System;
using System.Windows;
using System.Windows.Controls;
using Scan.DataTypes;
using Scan.DataTypes.Enums;
using Scan.ExtensionMethods;
using Scan.Helpers;
using Scan.Settings;
using Scan.State;
using Scan.UserControls.MainWindowPanels;

namespace Scan.UserControls.SettingPanels;

/// <summary>
/// The scan resolution, in steps of 50 dpi, and anti-aliasing.
/// </summary>
public partial class ResolutionPanel : UserControl, IUpdatingPanel
{
    /// <summary>
    /// True while the controls are filled from the settings; their change events then write nothing.
    /// </summary>
    private bool updating;

    public ResolutionPanel()
    {
        InitializeComponent();
    }

    public SharedState? State { get; set; }

    public void OnSettingsUpdated(object? sender, EventArgs e)
    {
        if (this.InDesignMode() || State is null)
            return;

        var current = State.Settings.Current.Task.Scan;
        updating = true;
        ResolutionControl.InitAsInt(new SettingControlOptionsAsInt
        {
            Min = SettingsHelper.ResolutionMin, Max = SettingsHelper.ResolutionMax, Inc = 50,
            Default = State.Settings.Preset.Task.Scan.Resolution, Value = current.Resolution
        });
        AntiAliasingCheckBox.IsChecked = current.AntiAliasing;
        updating = false;
    }

    /// <summary>
    /// Writes a user's change into the current task and records it under the setting's name.
    /// </summary>
    private void Write(string id, Action<ScanSettings> write)
    {
        if (updating || State is null)
            return;

        write(State.Settings.Current.Task.Scan);
        State.Update.SendSettingsUpdated(UpdateType.Setting, id);
    }

    private void ResolutionControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(ScanSettings.Resolution), x => x.Resolution = ResolutionControl.ValueAsInt);

    private void AntiAliasingCheckBox_CheckedChanged(object sender, RoutedEventArgs e) =>
        Write(nameof(ScanSettings.AntiAliasing), x => x.AntiAliasing = AntiAliasingCheckBox.IsChecked == true);
}
