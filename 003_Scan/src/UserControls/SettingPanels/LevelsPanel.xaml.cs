/*
 * Mirrors the current task's levels settings in the tone controls and writes the user's changes
 * back. OnSettingsUpdated first fills every control while updating is set, using the preset value
 * as each control's default; four of the controls also get an auto switch. It then shows or hides
 * rows by the current image type. Each change handler passes a property name and a setter to
 * Write, which changes the current task and sends a Setting update under that name. When the owner
 * passes the following redraw on, it comes back through OnSettingsUpdated, and that is how a
 * change of image type elsewhere reshapes this panel.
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
/// The tone settings. Black and white point and the black and white enhancement can each be found
/// by detection after the scan (auto). Only the settings the image type uses are shown: brightness
/// except for black and white, the threshold or adaptive level of the black-and-white method with
/// despeckle and hole fill, and the palette size for indexed colour.
/// </summary>
public partial class LevelsPanel : UserControl, IUpdatingPanel
{
    /// <summary>
    /// True while the controls are filled from the settings; their change events then write nothing.
    /// </summary>
    private bool updating;

    public LevelsPanel()
    {
        InitializeComponent();
    }

    public SharedState? State { get; set; }

    public void OnSettingsUpdated(object? sender, EventArgs e)
    {
        // Nothing is filled in the designer, or while no state has been handed over.
        if (this.InDesignMode() || State is null)
            return;

        var current = State.Settings.Current.Task.Levels;
        var preset = State.Settings.Preset.Task.Levels;
        // The image type decides only which rows are visible; the values of hidden rows are still
        // filled below.
        var imageType = State.Settings.Current.Task.ImageType;
        // Set before the first control is filled and cleared after the last, so change events
        // raised by the filling return in Write without sending updates.
        updating = true;
        // Options takes the preset before the current value, while Auto takes the current value
        // before the preset. Swapping either pair would show the preset as the value.
        BlackPointControl.InitAsInt(Options(SettingsHelper.BlackPointMin, SettingsHelper.BlackPointMax, preset.BlackPoint, current.BlackPoint),
            Auto(current.AutoBlackPoint, preset.AutoBlackPoint));
        WhitePointControl.InitAsInt(Options(SettingsHelper.WhitePointMin, SettingsHelper.WhitePointMax, preset.WhitePoint, current.WhitePoint),
            Auto(current.AutoWhitePoint, preset.AutoWhitePoint));
        // Gamma is the one fractional slider here: one decimal and a step of 0.1, filled through
        // Init rather than InitAsInt.
        GammaControl.Init(new SettingControlOptions
        {
            Decimals = 1, Min = SettingsHelper.GammaMin, Max = SettingsHelper.GammaMax, Inc = 0.1,
            Default = preset.Gamma, Value = current.Gamma
        });
        BrightnessControl.InitAsInt(Options(SettingsHelper.BrightnessMin, SettingsHelper.BrightnessMax, preset.Brightness, current.Brightness));
        ContrastControl.InitAsInt(Options(SettingsHelper.ContrastMin, SettingsHelper.ContrastMax, preset.Contrast, current.Contrast));
        EnhanceBlackControl.InitAsInt(Options(SettingsHelper.EnhanceBlackMin, SettingsHelper.EnhanceBlackMax, preset.EnhanceBlack, current.EnhanceBlack),
            Auto(current.AutoEnhanceBlack, preset.AutoEnhanceBlack));
        EnhanceWhiteControl.InitAsInt(Options(SettingsHelper.EnhanceWhiteMin, SettingsHelper.EnhanceWhiteMax, preset.EnhanceWhite, current.EnhanceWhite),
            Auto(current.AutoEnhanceWhite, preset.AutoEnhanceWhite));
        // The threshold and both adaptive levels are filled for every image type. Switching
        // between black-and-white methods therefore shows the new row with its stored value at
        // once.
        BwThresholdControl.InitAsInt(Options(SettingsHelper.BwThresholdMin, SettingsHelper.BwThresholdMax, preset.BwThreshold, current.BwThreshold));
        BwAdaptiveLevel2006Control.InitAsInt(Options(SettingsHelper.BwAdaptiveLevel2006Min, SettingsHelper.BwAdaptiveLevel2006Max,
            preset.BwAdaptiveLevel2006, current.BwAdaptiveLevel2006));
        BwAdaptiveLevel2012Control.InitAsInt(Options(SettingsHelper.BwAdaptiveLevel2012Min, SettingsHelper.BwAdaptiveLevel2012Max,
            preset.BwAdaptiveLevel2012, current.BwAdaptiveLevel2012));
        DespeckleControl.InitAsInt(Options(SettingsHelper.DespeckleMin, SettingsHelper.DespeckleMax, preset.Despeckle, current.Despeckle));
        HolefillControl.InitAsInt(Options(SettingsHelper.HolefillMin, SettingsHelper.HolefillMax, preset.Holefill, current.Holefill));
        PaletteSizeControl.InitAsInt(Options(SettingsHelper.PaletteSizeMin, SettingsHelper.PaletteSizeMax, preset.PaletteSize, current.PaletteSize));
        InvertCheckBox.IsChecked = current.Invert;
        updating = false;

        // Brightness and the despeckle and hole fill rows are exact opposites: the black-and-white
        // group shows despeckle and hole fill and hides brightness, and every other type does the
        // reverse.
        BrightnessRow.Visibility = Show(!imageType.IsBwGroup());
        BwThresholdRow.Visibility = Show(imageType.IsBwThresholdGroup());
        // Each adaptive level row belongs to exactly one image type, and any other type hides it.
        BwAdaptiveLevel2006Row.Visibility = Show(imageType == ImageType.BwAdaptive2006);
        BwAdaptiveLevel2012Row.Visibility = Show(imageType == ImageType.BwAdaptive2012);
        DespeckleHolefillRows.Visibility = Show(imageType.IsBwGroup());
        // ColorIndexed alone shows the palette size row.
        PaletteSizeRow.Visibility = Show(imageType == ImageType.ColorIndexed);
    }

    /// <summary>
    /// Whole-number slider options with a step of 1; the preset becomes the default and the current
    /// task's value the shown value.
    /// </summary>
    private static SettingControlOptionsAsInt Options(int min, int max, int preset, int value) => new()
    {
        Min = min, Max = max, Inc = 1, Default = preset, Value = value
    };

    /// <summary>
    /// Value is the auto switch as stored in the current task; Default is the preset's switch.
    /// </summary>
    private static SettingControlAutoOptions Auto(bool value, bool preset) => new() { Value = value, Default = preset };

    /// <summary>
    /// Collapsed rather than Hidden, so a hidden row takes no space and the visible rows close up.
    /// </summary>
    private static Visibility Show(bool show) => show ? Visibility.Visible : Visibility.Collapsed;

    /// <summary>
    /// Writes a user's change into the current task and records it under the setting's name.
    /// </summary>
    private void Write(string id, Action<LevelsSettings> write)
    {
        // Returns for events raised while the controls are filled, and while there is no state to
        // write into.
        if (updating || State is null)
            return;

        // The setter changes the current task's levels object in place, before the update is sent.
        write(State.Settings.Current.Task.Levels);
        State.Update.SendSettingsUpdated(UpdateType.Setting, id);
    }

    private void BlackPointControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(LevelsSettings.BlackPoint), x => x.BlackPoint = BlackPointControl.ValueAsInt);

    /// <summary>
    /// Toggling auto writes under its own name, apart from the slider's value, so the two reach the
    /// history under different ids.
    /// </summary>
    private void BlackPointControl_AutoChanged(object? sender, RoutedEventArgs e) =>
        Write(nameof(LevelsSettings.AutoBlackPoint), x => x.AutoBlackPoint = BlackPointControl.AutoValue);

    private void WhitePointControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(LevelsSettings.WhitePoint), x => x.WhitePoint = WhitePointControl.ValueAsInt);

    private void WhitePointControl_AutoChanged(object? sender, RoutedEventArgs e) =>
        Write(nameof(LevelsSettings.AutoWhitePoint), x => x.AutoWhitePoint = WhitePointControl.AutoValue);

    /// <summary>
    /// The stored gamma is rounded to one decimal, because slider steps of 0.1 in double arithmetic
    /// can land slightly off. Math.Round sends a midpoint to the even digit, so 1.25 is stored as
    /// 1.2.
    /// </summary>
    private void GammaControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(LevelsSettings.Gamma), x => x.Gamma = Math.Round(GammaControl.Value, 1));

    private void BrightnessControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(LevelsSettings.Brightness), x => x.Brightness = BrightnessControl.ValueAsInt);

    private void ContrastControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(LevelsSettings.Contrast), x => x.Contrast = ContrastControl.ValueAsInt);

    private void EnhanceBlackControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(LevelsSettings.EnhanceBlack), x => x.EnhanceBlack = EnhanceBlackControl.ValueAsInt);

    private void EnhanceBlackControl_AutoChanged(object? sender, RoutedEventArgs e) =>
        Write(nameof(LevelsSettings.AutoEnhanceBlack), x => x.AutoEnhanceBlack = EnhanceBlackControl.AutoValue);

    private void EnhanceWhiteControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(LevelsSettings.EnhanceWhite), x => x.EnhanceWhite = EnhanceWhiteControl.ValueAsInt);

    private void EnhanceWhiteControl_AutoChanged(object? sender, RoutedEventArgs e) =>
        Write(nameof(LevelsSettings.AutoEnhanceWhite), x => x.AutoEnhanceWhite = EnhanceWhiteControl.AutoValue);

    private void BwThresholdControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(LevelsSettings.BwThreshold), x => x.BwThreshold = BwThresholdControl.ValueAsInt);

    private void BwAdaptiveLevel2006Control_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(LevelsSettings.BwAdaptiveLevel2006), x => x.BwAdaptiveLevel2006 = BwAdaptiveLevel2006Control.ValueAsInt);

    private void BwAdaptiveLevel2012Control_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(LevelsSettings.BwAdaptiveLevel2012), x => x.BwAdaptiveLevel2012 = BwAdaptiveLevel2012Control.ValueAsInt);

    private void DespeckleControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(LevelsSettings.Despeckle), x => x.Despeckle = DespeckleControl.ValueAsInt);

    private void HolefillControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(LevelsSettings.Holefill), x => x.Holefill = HolefillControl.ValueAsInt);

    private void PaletteSizeControl_ValueChanged(object? sender, RoutedPropertyChangedEventArgs<double> e) =>
        Write(nameof(LevelsSettings.PaletteSize), x => x.PaletteSize = PaletteSizeControl.ValueAsInt);

    /// <summary>
    /// Only IsChecked == true counts, so an unchecked or indeterminate box stores false.
    /// </summary>
    private void InvertCheckBox_CheckedChanged(object sender, RoutedEventArgs e) =>
        Write(nameof(LevelsSettings.Invert), x => x.Invert = InvertCheckBox.IsChecked == true);
}
