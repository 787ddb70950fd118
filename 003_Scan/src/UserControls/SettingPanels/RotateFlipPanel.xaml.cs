using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Scan.DataTypes.Enums;
using Scan.ExtensionMethods;
using Scan.Settings;
using Scan.State;
using Scan.UserControls.MainWindowPanels;

namespace Scan.UserControls.SettingPanels;

/// <summary>
/// The clockwise turn of the image and the mirror after it.
/// </summary>
public partial class RotateFlipPanel : UserControl, IUpdatingPanel
{
    private readonly Dictionary<RotationType, RadioButton> rotationButtons;
    /// <summary>
    /// True while the controls are filled from the settings; their change events then write nothing.
    /// </summary>
    private bool updating;

    public RotateFlipPanel()
    {
        InitializeComponent();
        rotationButtons = new()
        {
            [RotationType.None]  = Rotate0RadioButton,
            [RotationType.Right] = Rotate90RadioButton,
            [RotationType.Half]  = Rotate180RadioButton,
            [RotationType.Left]  = Rotate270RadioButton,
        };
    }

    public SharedState? State { get; set; }

    public void OnSettingsUpdated(object? sender, EventArgs e)
    {
        if (this.InDesignMode() || State is null)
            return;

        var current = State.Settings.Current.Task.RotateFlip;
        updating = true;
        // An unknown rotation checks no button.
        foreach (var (rotation, button) in rotationButtons)
            button.IsChecked = rotation == current.Rotation;
        FlipCheckBox.IsChecked = current.Flip;
        updating = false;
    }

    /// <summary>
    /// Writes a user's change into the current task and records it under the setting's name.
    /// </summary>
    private void Write(string id, Action<RotateFlipSettings> write)
    {
        if (updating || State is null)
            return;

        write(State.Settings.Current.Task.RotateFlip);
        State.Update.SendSettingsUpdated(UpdateType.Setting, id);
    }

    private void RotationRadioButton_Checked(object sender, RoutedEventArgs e) =>
        Write(nameof(RotateFlipSettings.Rotation), x => x.Rotation = rotationButtons.First(y => y.Value == sender).Key);

    private void FlipCheckBox_CheckedChanged(object sender, RoutedEventArgs e) =>
        Write(nameof(RotateFlipSettings.Flip), x => x.Flip = FlipCheckBox.IsChecked == true);
}
