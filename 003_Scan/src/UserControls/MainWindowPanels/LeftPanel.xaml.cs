/*
 * A WPF column of setting buttons, one per SettingsPanelState, where each click toggles that
 * settings panel open or closed through the shared state and requests a refresh. OnSettingsUpdated
 * rebuilds the panel's visibility, labels and styles, the changed-from-preset markers and the
 * enabled flags. For styles, the button of the open panel gets a close style and the others get
 * the style they had at construction. Assigning State subscribes to lamp lever events, which
 * record the physical lever position and update the illumination warning. The constructor must
 * capture the XAML styles into the dictionary before any refresh swaps them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CtxLog;
using Scan.DataTypes;
using Scan.DataTypes.CustomEventArgs;
using Scan.DataTypes.Enums;
using Scan.Helpers;
using Scan.Settings;
using Scan.State;
using Style = System.Windows.Style;
using Scan.ExtensionMethods;

namespace Scan.UserControls.MainWindowPanels;

public partial class LeftPanel : UserControl, IUpdatingPanel
{
    private SharedState? state;
    /// <summary>
    /// Last lever position reported by the event; it holds the enum's default until the first event
    /// arrives.
    /// </summary>
    private LampLeverPosition physicalLampLeverPosition;

    /// <summary>
    /// Each button's original XAML style, kept so a button can go back to it after showing the
    /// close style.
    /// </summary>
    private readonly Dictionary<SettingsPanelState, Style> styleDictionary = new();


    public LeftPanel()
    {
        InitializeComponent();
        // Must run before any UpdateStyles call, because GetButtonStyle indexes this dictionary
        // and the buttons' styles are later overwritten.
        InitializeStyleDictionary();
        OnSettingsUpdated(this, EventArgs.Empty);
    }

    #region Properties

    public SharedState? State
    {
        get => state;
        set
        {
            state = value;
            if (state != null)
                state.Events.LampLeverPositionChanged += Events_LampLeverPositionChanged;
        }
    }

    /// <summary>
    /// Refreshes only the illumination warning, not the whole panel, when the physical lever moves.
    /// </summary>
    private void Events_LampLeverPositionChanged(object? sender, LampLeverPositionChangedEventArgs e)
    {
        if (State is null) return;

        physicalLampLeverPosition = e.Position;
        UpdateIlluminationWarning(State.Settings.Current.Task);
    }

    #endregion


    #region Private methods

    private void InitializeStyleDictionary()
    {
        styleDictionary[SettingsPanelState.Illumination]    = IlluminationButton.Style;
        styleDictionary[SettingsPanelState.Resolution]      = ResolutionButton.Style;
        styleDictionary[SettingsPanelState.InputSize]       = InputSizeButton.Style;
        styleDictionary[SettingsPanelState.Quality]         = QualityButton.Style;
        styleDictionary[SettingsPanelState.Alpha]           = AlphaButton.Style;
        styleDictionary[SettingsPanelState.ImageType]       = ImageTypeButton.Style;
        styleDictionary[SettingsPanelState.Levels]          = LevelsButton.Style;
        styleDictionary[SettingsPanelState.Color]           = ColorButton.Style;
        styleDictionary[SettingsPanelState.SharpenSmoothen] = SharpenSmoothenButton.Style;
        styleDictionary[SettingsPanelState.RotateFlip]      = RotateFlipButton.Style;
        styleDictionary[SettingsPanelState.Resize]          = ResizeButton.Style;
        styleDictionary[SettingsPanelState.Output]          = OutputButton.Style;
        styleDictionary[SettingsPanelState.Effect3d]        = Effect3dButton.Style;
    }

    #endregion


    #region Interface methods

    public void OnSettingsUpdated(object? sender, EventArgs e)
    {
        if (this.InDesignMode())
            return;

        if (State is null)
        {
            // Without State only the inner settings panel is collapsed; the control itself keeps
            // its visibility.
            SettingsPanel.Visibility = Visibility.Collapsed;
            return;
        }

        var current = State.Settings.Current.Task;
        var preset  = State.Settings.Preset.Task;

        var hasNoPreset = string.IsNullOrEmpty(current.Preset);
        // Hidden only when there is neither a selected preset nor an open file.
        SettingsPanel.Visibility = hasNoPreset && !State.Data.IsFileOpen()
                                       ? Visibility.Collapsed
                                       : Visibility.Visible;

        AlphaButton.Visibility = State.Settings.Alpha.Enabled ? Visibility.Visible : Visibility.Collapsed;
        ResolutionButton.Content   = $"{current.Scan.Resolution}";

        UpdateIlluminationWarning(current);
        UpdateStyles(current);
        UpdateIsChanged(current, preset, State.Settings.Alpha);
        UpdateOutputFileText(current.OutputFile.FileFormat);
        UpdateEnabling(current, State.Data.IsFileOpen());

        AlphaButton.ApplyAlphaColors();
    }

    private void UpdateIlluminationWarning(TaskSettings current)
    {
        // Tag "1" marks a mismatch between the lever position the current illumination settings
        // require and the last physical position reported; "0" means they agree.
        IlluminationButton.Tag = current.Scan.Illumination.LampLeverPosition == physicalLampLeverPosition ? "0" : "1";
    }

    public void UpdateStyles(TaskSettings current)
    {
        if (State is null)
            return;

        // Every button takes its stored style unless its own panel is the open one, in which case
        // it gets the close style.
        IlluminationButton.Style  = GetButtonStyle(State.SettingsPanelState, SettingsPanelState.Illumination);
        ResolutionButton.Style    = GetButtonStyle(State.SettingsPanelState, SettingsPanelState.Resolution);
        QualityButton.Style       = GetButtonStyle(State.SettingsPanelState, SettingsPanelState.Quality);
        QualityButton.Tag         = GetQualityTag(current.Scan);
        InputSizeButton.Style     = GetButtonStyle(State.SettingsPanelState, SettingsPanelState.InputSize);
        AlphaButton.Style         = GetButtonStyle(State.SettingsPanelState, SettingsPanelState.Alpha);
        // Image type and rotation buttons use styles that reflect the current value rather than
        // their stored style.
        ImageTypeButton.Style     = GetImageTypeButtonStyle(State.SettingsPanelState, current.ImageType);
        LevelsButton.Style        = GetButtonStyle(State.SettingsPanelState, SettingsPanelState.Levels);
        ColorButton.Style         = GetButtonStyle(State.SettingsPanelState, SettingsPanelState.Color);
        SharpenSmoothenButton.Style = GetButtonStyle(State.SettingsPanelState, SettingsPanelState.SharpenSmoothen);
        RotateFlipButton.Style    = GetRotateButtonStyle(State.SettingsPanelState, current.RotateFlip.Rotation);
        ResizeButton.Style        = GetButtonStyle(State.SettingsPanelState, SettingsPanelState.Resize);
        OutputButton.Style        = GetButtonStyle(State.SettingsPanelState, SettingsPanelState.Output);
        Effect3dButton.Style      = GetButtonStyle(State.SettingsPanelState, SettingsPanelState.Effect3d);
    }

    private void UpdateIsChanged(TaskSettings current, TaskSettings preset, AlphaSettings alpha)
    {
        // Reads the backing field directly; it is the same object as State.
        if (state == null)
            return;

        IlluminationButton.IsSettingChanged  = !current.Scan.Illumination                            .PresetEquals(preset.Scan.Illumination);
        // Resolution counts as changed if either the resolution or the anti-aliasing setting
        // differs from the preset.
        ResolutionButton.IsSettingChanged    = !current.Scan.ResolutionEquals(preset.Scan) || !current.Scan.AntiAliasingEquals(preset.Scan);
        // Quality covers both the scan quality and the 16-bit save choice, and the latter
        // comparison depends on whether the loaded input is 16-bit.
        QualityButton.IsSettingChanged       = !current.Scan           .QualityEquals          (preset.Scan) ||
                                               !current.OutputFile     .SaveAs16BitEquals      (preset.OutputFile, state.Data.Has16BitInput());
        InputSizeButton.IsSettingChanged     = !current.Scan.InputSize                               .PresetEquals(preset.Scan.InputSize);
        // Alpha is compared with its own defaults, not with the preset.
        AlphaButton.IsSettingChanged         = !alpha.IsDefault();
        ImageTypeButton.IsSettingChanged     = !(current.ImageType == preset.ImageType);
        // Levels and Color comparisons take the current image type, so the same values can compare
        // differently under another type.
        LevelsButton.IsSettingChanged        = !current.Levels                                             .PresetEquals(preset.Levels, current.ImageType);
        ColorButton.IsSettingChanged         = !current.Color                                              .PresetEquals(preset.Color, current.ImageType);
        SharpenSmoothenButton.IsSettingChanged = !current.SharpenSmoothen                                     .PresetEquals(preset.SharpenSmoothen);
        RotateFlipButton.IsSettingChanged    = !current.RotateFlip                                         .PresetEquals(preset.RotateFlip);
        ResizeButton.IsSettingChanged        = !current.Resize                                             .PresetEquals(preset.Resize);
        OutputButton.IsSettingChanged        = !current.OutputFile                                         .PresetEquals(preset.OutputFile, state.Data.Has16BitInput());
        Effect3dButton.IsSettingChanged      = !current.IlluminationEffect                                .PresetEquals(preset.IlluminationEffect);
    }

    private void UpdateEnabling(TaskSettings current, bool isFileOpen)
    {
        ColorButton.IsEnabled    = current.ImageType.IsColorGroup();
        // The whole left dock panel is disabled while a file is open, and Effect3d further needs
        // TABX illumination mode.
        LeftDockPanel.IsEnabled  = !isFileOpen;
        Effect3dButton.IsEnabled = current.Scan.Illumination.Mode == IlluminationMode.TABX && !isFileOpen;
    }


    /// <summary>
    /// Example: with Levels open, (Levels, Levels) returns the close style, while (Levels, Color)
    /// returns Color's stored style; a panel missing from the dictionary would throw here.
    /// </summary>
    private Style GetButtonStyle(SettingsPanelState current, SettingsPanelState panel)
    {
        if (current != panel)
            return styleDictionary[panel];
        
        return ResourceHelper.CloseSettingButtonStyle;
    }

    private static string GetQualityTag(ScanSettings current)
    {
        // Exposures per line are shown only when scanning at 16 bit; for example ScanAs16Bit true
        // with ExposuresPerLine 4 gives "4", and ScanAs16Bit false gives "0".
        var epl = current.ScanAs16Bit ? current.ExposuresPerLine : 0;
        return $"{epl}";
    }

    private static Style GetImageTypeButtonStyle(SettingsPanelState panelState, ImageType imageType)
    {
        // The groups are checked in the order black-and-white, grayscale, color, and the first
        // match wins. A type in none of them logs an error and falls back to the 24-bit style.
        if (panelState == SettingsPanelState.ImageType)
            return ResourceHelper.CloseSettingButtonStyle;

        if (imageType.IsBwGroup())        return ResourceHelper.ImageType1ButtonStyle;
        if (imageType.IsGrayscaleGroup()) return ResourceHelper.ImageType8ButtonStyle;
        if (imageType.IsColorGroup())     return ResourceHelper.ImageType24ButtonStyle;

        Log.WriteLine(Log.Level.Error, $"Unknown image type: {imageType}");
        return ResourceHelper.ImageType24ButtonStyle;
    }

    private static Style GetRotateButtonStyle(SettingsPanelState panelState, RotationType rotation)
    {
        if (panelState == SettingsPanelState.RotateFlip)
            return ResourceHelper.CloseSettingRadioButtonStyle;

        // Each rotation maps to its own radio-button style; an unlisted value logs an error and
        // falls back to the unrotated style.
        return rotation switch
               {
                   RotationType.None  => ResourceHelper.Rotate0RadioButtonStyle,
                   RotationType.Right => ResourceHelper.Rotate90RadioButtonStyle,
                   RotationType.Half  => ResourceHelper.Rotate180RadioButtonStyle,
                   RotationType.Left  => ResourceHelper.Rotate270RadioButtonStyle,
                   _                  => LogAndReturn()
               };

        Style LogAndReturn()
        {
            Log.WriteLine(Log.Level.Error, $"Unknown rotation type: {rotation}");
            return ResourceHelper.Rotate0RadioButtonStyle;
        }
    }

    private void ChangePanelState(SettingsPanelState panelState)
    {
        if (State is null)
            return;

        // Toggle rule: clicking the button of the panel already open sets Off, and any other
        // button opens its panel and replaces the open one. The refresh that follows lets the
        // button styles pick up the new state.
        State.SetSettingsPanelState(State.SettingsPanelState == panelState ? SettingsPanelState.Off : panelState);
        State.Update.SendSettingsUpdated(UpdateType.Refresh);
    }

    private void UpdateOutputFileText(FileFormatType format)
    {
        OutputButton.Content    = format.ButtonText();
    }

    #endregion


    #region Events Handlers

    /// <summary>
    /// Every click handler below routes through ChangePanelState with its own panel value.
    /// </summary>
    private void IlluminationButton_Click(object sender, RoutedEventArgs e)
    {
        ChangePanelState(SettingsPanelState.Illumination);
    }

    private void ResolutionButton_Click(object sender, RoutedEventArgs e)
    {
        ChangePanelState(SettingsPanelState.Resolution);
    }

    private void InputSizeButton_Click(object sender, RoutedEventArgs e)
    {
        ChangePanelState(SettingsPanelState.InputSize);
    }

    private void QualityButton_Click(object sender, RoutedEventArgs e)
    {
        ChangePanelState(SettingsPanelState.Quality);
    }

    private void AlphaButton_Click(object sender, RoutedEventArgs e)
    {
        ChangePanelState(SettingsPanelState.Alpha);
    }

    private void ImageTypeButton_Click(object sender, RoutedEventArgs e)
    {
        ChangePanelState(SettingsPanelState.ImageType);
    }

    private void LevelsButton_Click(object sender, RoutedEventArgs e)
    {
        ChangePanelState(SettingsPanelState.Levels);
    }

    private void ColorButton_Click(object sender, RoutedEventArgs e)
    {
        ChangePanelState(SettingsPanelState.Color);
    }

    private void SharpenSmoothenButton_Click(object sender, RoutedEventArgs e)
    {
        ChangePanelState(SettingsPanelState.SharpenSmoothen);
    }

    private void RotateFlipButton_Click(object sender, RoutedEventArgs e)
    {
        ChangePanelState(SettingsPanelState.RotateFlip);
    }

    private void ResizeButton_Click(object sender, RoutedEventArgs e)
    {
        ChangePanelState(SettingsPanelState.Resize);
    }

    private void OutputButton_Click(object sender, RoutedEventArgs e)
    {
        ChangePanelState(SettingsPanelState.Output);
    }

    private void Effect3dButton_Click(object sender, RoutedEventArgs e)
    {
        ChangePanelState(SettingsPanelState.Effect3d);
    }

    #endregion
}
