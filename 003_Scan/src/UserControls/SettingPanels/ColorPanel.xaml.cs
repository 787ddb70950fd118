/*
 * Keeps the colour controls and the current task's colour settings in step in both directions.
 * OnSettingsUpdated fills every control from the current task. It gives each slider the preset's
 * value as its default, and it enables the colour space choices only under colour management. The
 * change handlers all go through Write, which changes the current task and sends a Setting update
 * named after the changed property. The updating flag links the two directions: events raised
 * while the controls are filled write nothing back, so a redraw sends no updates of its own.
 */
using System;
using System.Linq;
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
/// The colour balance, saturation and gray enhancement, and the colour space the colour managed
/// image is converted to. The left panel enables it for colour image types only.
/// </summary>
public partial class ColorPanel : UserControl, IUpdatingPanel
{
    /// <summary>
    /// True while the controls are filled from the settings; their change events then write nothing.
    /// </summary>
    private bool updating;

    public ColorPanel()
    {
        InitializeComponent();
        // Both lists are built once from every value of their enum, in declaration order.
        // OnSettingsUpdated only sets SelectedValue to the stored setting.
        ColorSpaceComboBox.ItemsSource = Enum.GetValues<ColorSpace>()
            .Select(x => new ValueTextEntry<ColorSpace> { Value = x, Text = x.Text() }).ToList();
        ColorSpaceIntentComboBox.ItemsSource = Enum.GetValues<ColorSpaceIntent>()
            .Select(x => new ValueTextEntry<ColorSpaceIntent> { Value = x, Text = x.Text() }).ToList();
    }

    public SharedState? State { get; set; }

    public void OnSettingsUpdated(object? sender, EventArgs e)
    {
        // Nothing is filled in the designer, or while no state has been handed over, so the
        // controls keep what they show.
        if (this.InDesignMode() || State is null)
            return;

        // The preset supplies only the sliders' defaults; every shown value comes from the current
        // task.
        var current = State.Settings.Current.Task.Color;
        var preset = State.Settings.Preset.Task.Color;
        // Set before the first control is touched and cleared only after the last, so any change
        // event the filling raises finds it true and returns in Write.
        updating = true;
        RedControl.InitAsInt(BalanceOptions(preset.Red, current.Red));
        GreenControl.InitAsInt(BalanceOptions(preset.Green, current.Green));
        BlueControl.InitAsInt(BalanceOptions(preset.Blue, current.Blue));
        SaturationControl.InitAsInt(new SettingControlOptionsAsInt
        {
            Min = SettingsHelper.SaturationMin, Max = SettingsHelper.SaturationMax, Inc = 1,
            Default = preset.Saturation, Value = current.Saturation
        });
        EnhanceGrayCheckBox.IsChecked = current.EnhanceGray;
        ColorManagementCheckBox.IsChecked = current.EnableColorManagement;
        ColorSpaceComboBox.SelectedValue = current.ColorSpace;
        ColorSpaceIntentComboBox.SelectedValue = current.ColorSpaceIntent;
        // Without colour management the image keeps the scanner's colours.
        ColorSpaceComboBox.IsEnabled = current.EnableColorManagement;
        // While disabled, colour space and intent keep their stored values, so turning colour
        // management back on brings the earlier choice back.
        ColorSpaceIntentComboBox.IsEnabled = current.EnableColorManagement;
        updating = false;
    }

    /// <summary>
    /// Red, green and blue share one range and a step of 1; only the preset default and the current
    /// value differ per channel.
    /// </summary>
    private static SettingControlOptionsAsInt BalanceOptions(int preset, int value) => new()
    {
        Min = SettingsHelper.BalanceMin, Max = SettingsHelper.BalanceMax, Inc = 1, Default = preset, Value = value
    };

    /// <summary>
    /// Writes a user's change into the current task and records it under the setting's name.
    /// </summary>
    private void Write(string id, Action<ColorSettings> write)
    {
        if (updating || State is null)
            return;

        write(State.Settings.Current.Task.Color);
        // UpdateManager runs detection for this change on its worker before the history records it
        // and the panels redraw. Dependent states, such as the colour space boxes enabling after
        // colour management is checked, appear only after that round trip.
        State.Update.SendSettingsUpdated(UpdateType.Setting, id);
    }

    /// <summary>
    /// Each channel writes under its own property name. For example, several red slider changes in
    /// a row all send "Red" and become one undo step.
    /// </summary>
    private void RedControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(ColorSettings.Red), x => x.Red = RedControl.ValueAsInt);

    private void GreenControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(ColorSettings.Green), x => x.Green = GreenControl.ValueAsInt);

    private void BlueControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(ColorSettings.Blue), x => x.Blue = BlueControl.ValueAsInt);

    private void SaturationControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(ColorSettings.Saturation), x => x.Saturation = SaturationControl.ValueAsInt);

    private void EnhanceGrayCheckBox_CheckedChanged(object sender, RoutedEventArgs e) =>
        Write(nameof(ColorSettings.EnhanceGray), x => x.EnhanceGray = EnhanceGrayCheckBox.IsChecked == true);

    private void ColorManagementCheckBox_CheckedChanged(object sender, RoutedEventArgs e) =>
        Write(nameof(ColorSettings.EnableColorManagement), x => x.EnableColorManagement = ColorManagementCheckBox.IsChecked == true);

    private void ColorSpaceComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // SelectedValue is null when no entry is selected, and the pattern then skips the write;
        // the intent box below works the same way.
        if (ColorSpaceComboBox.SelectedValue is ColorSpace colorSpace)
            Write(nameof(ColorSettings.ColorSpace), x => x.ColorSpace = colorSpace);
    }

    private void ColorSpaceIntentComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (ColorSpaceIntentComboBox.SelectedValue is ColorSpaceIntent intent)
            Write(nameof(ColorSettings.ColorSpaceIntent), x => x.ColorSpaceIntent = intent);
    }
}
