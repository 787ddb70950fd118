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
/// The scanned area: width and length, each fixed or found by size detection (auto), shown in the
/// user's units, and the oversize added to a fixed side.
/// </summary>
public partial class InputSizePanel : UserControl, IUpdatingPanel
{
    /// <summary>
    /// True while the controls are filled from the settings; their change events then write nothing.
    /// </summary>
    private bool updating;

    public InputSizePanel()
    {
        InitializeComponent();
    }

    public SharedState? State { get; set; }

    public void OnSettingsUpdated(object? sender, EventArgs e)
    {
        if (this.InDesignMode() || State is null)
            return;

        var current = State.Settings.Current.Task.Scan.InputSize;
        var preset = State.Settings.Preset.Task.Scan.InputSize;
        var units = State.Settings.System.Units;
        updating = true;
        WidthLabel.Text = $"Width ({units})";
        WidthControl.Init(LengthOptions(State, units, preset.Width, current.Width, true),
            new SettingControlAutoOptions { Value = current.AutoWidth, Default = preset.AutoWidth });
        LengthLabel.Text = $"Length ({units})";
        LengthControl.Init(LengthOptions(State, units, preset.Length, current.Length, false),
            new SettingControlAutoOptions { Value = current.AutoLength, Default = preset.AutoLength });
        OversizeControl.Init(new SettingControlOptions
        {
            Decimals = 1, Min = SettingsHelper.OversizeMin, Max = SettingsHelper.OversizeMax, Inc = 0.5,
            Default = preset.Oversize, Value = current.Oversize
        });
        updating = false;
    }

    /// <summary>
    /// A width or length slider in the user's units, whole millimetres or tenths of an inch, up to
    /// the scanner's largest original within the settings' range. The resize panel uses it too.
    /// </summary>
    internal static SettingControlOptions LengthOptions(SharedState state, UnitType units, float preset, float value, bool isWidth)
    {
        var decimals = units == UnitType.mm ? 0 : 1;
        var max = isWidth
            ? Math.Min(SettingsHelper.WidthMax, state.Scanner.MaxWidth)
            : Math.Min(SettingsHelper.LengthMax, state.Scanner.MaxLength);
        return new SettingControlOptions
        {
            Decimals = decimals,
            Inc = Math.Pow(10, -decimals),
            Min = UnitsHelper.ToUnits(isWidth ? SettingsHelper.WidthMin : SettingsHelper.LengthMin, units),
            Max = Math.Round(UnitsHelper.ToUnits(max, units), decimals),
            Default = Math.Round(UnitsHelper.ToUnits(preset, units), decimals),
            Value = Math.Round(UnitsHelper.ToUnits(value, units), decimals),
        };
    }

    /// <summary>
    /// Writes a user's change into the current task and records it under the setting's name.
    /// </summary>
    private void Write(string id, Action<InputSizeSettings> write)
    {
        if (updating || State is null)
            return;

        write(State.Settings.Current.Task.Scan.InputSize);
        State.Update.SendSettingsUpdated(UpdateType.Setting, id);
    }

    private float FromUnits(SettingControlPanel control) =>
        UnitsHelper.FromUnits((float)control.Value, State!.Settings.System.Units);

    private void WidthControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(InputSizeSettings.Width), x => x.Width = FromUnits(WidthControl));

    private void WidthControl_AutoChanged(object? sender, RoutedEventArgs e) =>
        Write(nameof(InputSizeSettings.AutoWidth), x => x.AutoWidth = WidthControl.AutoValue);

    private void LengthControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(InputSizeSettings.Length), x => x.Length = FromUnits(LengthControl));

    private void LengthControl_AutoChanged(object? sender, RoutedEventArgs e) =>
        Write(nameof(InputSizeSettings.AutoLength), x => x.AutoLength = LengthControl.AutoValue);

    private void OversizeControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(InputSizeSettings.Oversize), x => x.Oversize = (float)Math.Round(OversizeControl.Value, 1));
}
