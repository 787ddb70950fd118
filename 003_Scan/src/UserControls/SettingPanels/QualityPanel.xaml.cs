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
/// The scan quality: 16 bits per channel with its exposures per line, ALE, and whether 16-bit
/// input is also saved with 16 bits.
/// </summary>
public partial class QualityPanel : UserControl, IUpdatingPanel
{
    /// <summary>
    /// True while the controls are filled from the settings; their change events then write nothing.
    /// </summary>
    private bool updating;

    public QualityPanel()
    {
        InitializeComponent();
    }

    public SharedState? State { get; set; }

    public void OnSettingsUpdated(object? sender, EventArgs e)
    {
        if (this.InDesignMode() || State is null)
            return;

        var current = State.Settings.Current.Task;
        updating = true;
        ScanAs16BitCheckBox.IsChecked = current.Scan.ScanAs16Bit;
        ExposuresPerLineControl.InitAsInt(new SettingControlOptionsAsInt
        {
            Min = SettingsHelper.ExposuresPerLineMin, Max = SettingsHelper.ExposuresPerLineMax, Inc = 1,
            Default = State.Settings.Preset.Task.Scan.ExposuresPerLine, Value = current.Scan.ExposuresPerLine
        });
        // Several exposures per line are taken only in a 16-bit scan.
        ExposuresPerLineControl.IsEnabled = current.Scan.ScanAs16Bit;
        AleCheckBox.IsChecked = current.Scan.ALE;
        SaveAs16BitCheckBox.IsChecked = current.OutputFile.SaveAs16Bit;
        SaveAs16BitCheckBox.IsEnabled = State.Data.Has16BitInput();
        updating = false;
    }

    /// <summary>
    /// Writes a user's change into the current task and records it under the setting's name.
    /// </summary>
    private void Write(string id, Action<TaskSettings> write)
    {
        if (updating || State is null)
            return;

        write(State.Settings.Current.Task);
        State.Update.SendSettingsUpdated(UpdateType.Setting, id);
    }

    private void ScanAs16BitCheckBox_CheckedChanged(object sender, RoutedEventArgs e) =>
        Write(nameof(ScanSettings.ScanAs16Bit), x => x.Scan.ScanAs16Bit = ScanAs16BitCheckBox.IsChecked == true);

    private void ExposuresPerLineControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(ScanSettings.ExposuresPerLine), x => x.Scan.ExposuresPerLine = ExposuresPerLineControl.ValueAsInt);

    private void AleCheckBox_CheckedChanged(object sender, RoutedEventArgs e) =>
        Write(nameof(ScanSettings.ALE), x => x.Scan.ALE = AleCheckBox.IsChecked == true);

    private void SaveAs16BitCheckBox_CheckedChanged(object sender, RoutedEventArgs e) =>
        Write(nameof(OutputFileSettings.SaveAs16Bit), x => x.OutputFile.SaveAs16Bit = SaveAs16BitCheckBox.IsChecked == true);
}
