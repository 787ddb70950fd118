/*
 * Fills the sharpening and smoothing controls from the current task, using the preset's values as
 * each control's default, and writes the user's edits back. OnSettingsUpdated initialises all five
 * controls while the updating flag is set. Any ValueChanged raised during that filling reaches
 * Write and is dropped. After that, each handler passes Write a lambda that sets one field of the
 * current SharpenSmoothenSettings, and Write sends a Setting update named after that field.
 */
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
/// Sharpening (radius, amount, threshold) and smoothing (radius, amount); each reset goes back to
/// the preset.
/// </summary>
public partial class SharpenSmoothenPanel : UserControl, IUpdatingPanel
{
    /// <summary>
    /// True while the controls are filled from the settings; their change events then write nothing.
    /// </summary>
    private bool updating;

    public SharpenSmoothenPanel()
    {
        InitializeComponent();
    }

    public SharedState? State { get; set; }

    public void OnSettingsUpdated(object? sender, EventArgs e)
    {
        if (this.InDesignMode() || State is null)
            return;

        // The current values fill the controls, and the preset's become their defaults.
        var current = State.Settings.Current.Task.SharpenSmoothen;
        var preset = State.Settings.Preset.Task.SharpenSmoothen;
        // The flag must be raised before the Init calls, so that value changes raised while
        // filling write nothing back.
        updating = true;
        // Sharpen radius is the only fractional setting, with one decimal and a 0.1 step. The
        // others are whole numbers with step 1.
        SharpenRadiusControl.Init(new SettingControlOptions
        {
            Decimals = 1, Min = SettingsHelper.SharpenRadiusMin, Max = SettingsHelper.SharpenRadiusMax, Inc = 0.1,
            Default = preset.SharpenRadius, Value = current.SharpenRadius
        });
        SharpenAmountControl.InitAsInt(new SettingControlOptionsAsInt
        {
            Min = SettingsHelper.SharpenAmountMin, Max = SettingsHelper.SharpenAmountMax, Inc = 1,
            Default = preset.SharpenAmount, Value = current.SharpenAmount
        });
        SharpenThresholdControl.InitAsInt(new SettingControlOptionsAsInt
        {
            Min = SettingsHelper.SharpenThresholdMin, Max = SettingsHelper.SharpenThresholdMax, Inc = 1,
            Default = preset.SharpenThreshold, Value = current.SharpenThreshold
        });
        SmoothenRadiusControl.InitAsInt(new SettingControlOptionsAsInt
        {
            Min = SettingsHelper.SmoothenRadiusMin, Max = SettingsHelper.SmoothenRadiusMax, Inc = 1,
            Default = preset.SmoothenRadius, Value = current.SmoothenRadius
        });
        SmoothenAmountControl.InitAsInt(new SettingControlOptionsAsInt
        {
            Min = SettingsHelper.SmoothenAmountMin, Max = SettingsHelper.SmoothenAmountMax, Inc = 1,
            Default = preset.SmoothenAmount, Value = current.SmoothenAmount
        });
        // From here on, value changes come from the user and are written.
        updating = false;
    }

    /// <summary>
    /// Writes a user's change into the current task and records it under the setting's name.
    /// </summary>
    private void Write(string id, Action<SharpenSmoothenSettings> write)
    {
        // Drops changes raised while the controls are filled, and any change before State is set.
        if (updating || State is null)
            return;

        // The lambda changes the current task's settings object in place. The preset's values, the
        // defaults shown above, are left as they are.
        write(State.Settings.Current.Task.SharpenSmoothen);
        // The id is the field name from nameof, for example "SharpenRadius", so listeners can tell
        // which setting changed.
        State.Update.SendSettingsUpdated(UpdateType.Setting, id);
    }

    /// <summary>
    /// Rounds to one decimal to match the control's 0.1 step. For example, 1.2499999 is stored as
    /// 1.2.
    /// </summary>
    private void SharpenRadiusControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(SharpenSmoothenSettings.SharpenRadius), x => x.SharpenRadius = Math.Round(SharpenRadiusControl.Value, 1));

    /// <summary>
    /// The whole-number settings are read through ValueAsInt, matching their InitAsInt set-up
    /// above.
    /// </summary>
    private void SharpenAmountControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(SharpenSmoothenSettings.SharpenAmount), x => x.SharpenAmount = SharpenAmountControl.ValueAsInt);

    private void SharpenThresholdControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(SharpenSmoothenSettings.SharpenThreshold), x => x.SharpenThreshold = SharpenThresholdControl.ValueAsInt);

    private void SmoothenRadiusControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(SharpenSmoothenSettings.SmoothenRadius), x => x.SmoothenRadius = SmoothenRadiusControl.ValueAsInt);

    private void SmoothenAmountControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(SharpenSmoothenSettings.SmoothenAmount), x => x.SmoothenAmount = SmoothenAmountControl.ValueAsInt);
}
