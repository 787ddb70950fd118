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
/// The output size in the user's units; an automatic side keeps the other side's scale, and with
/// both automatic the image is not resized.
/// </summary>
public partial class ResizePanel : UserControl, IUpdatingPanel
{
    /// <summary>
    /// True while the controls are filled from the settings; their change events then write nothing.
    /// </summary>
    private bool updating;

    public ResizePanel()
    {
        InitializeComponent();
    }

    public SharedState? State { get; set; }

    public void OnSettingsUpdated(object? sender, EventArgs e)
    {
        if (this.InDesignMode() || State is null)
            return;

        var current = State.Settings.Current.Task.Resize;
        var preset = State.Settings.Preset.Task.Resize;
        var units = State.Settings.System.Units;
        updating = true;
        WidthLabel.Text = $"Width ({units})";
        WidthControl.Init(InputSizePanel.LengthOptions(State, units, preset.Width, current.Width, true),
            new SettingControlAutoOptions { Value = current.AutoWidth, Default = preset.AutoWidth });
        LengthLabel.Text = $"Length ({units})";
        LengthControl.Init(InputSizePanel.LengthOptions(State, units, preset.Length, current.Length, false),
            new SettingControlAutoOptions { Value = current.AutoLength, Default = preset.AutoLength });
        updating = false;
    }

    /// <summary>
    /// Writes a user's change into the current task and records it under the setting's name.
    /// </summary>
    private void Write(string id, Action<ResizeSettings> write)
    {
        if (updating || State is null)
            return;

        write(State.Settings.Current.Task.Resize);
        State.Update.SendSettingsUpdated(UpdateType.Setting, id);
    }

    private float FromUnits(SettingControlPanel control) =>
        UnitsHelper.FromUnits((float)control.Value, State!.Settings.System.Units);

    private void WidthControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(ResizeSettings.Width), x => x.Width = FromUnits(WidthControl));

    private void WidthControl_AutoChanged(object? sender, RoutedEventArgs e) =>
        Write(nameof(ResizeSettings.AutoWidth), x => x.AutoWidth = WidthControl.AutoValue);

    private void LengthControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(ResizeSettings.Length), x => x.Length = FromUnits(LengthControl));

    private void LengthControl_AutoChanged(object? sender, RoutedEventArgs e) =>
        Write(nameof(ResizeSettings.AutoLength), x => x.AutoLength = LengthControl.AutoValue);
}
