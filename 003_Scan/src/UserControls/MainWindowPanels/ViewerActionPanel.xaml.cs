/*
 * Viewer toolbar that is shown only when idle with data loaded. It is disabled while the settings
 * panel is in its Position state. Its buttons raise zoom and crop requests through the shared
 * events. The crop and align check boxes disable each other, and toggling crop triggers a settings
 * refresh. ZoomChanged lets others update the percentage label.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Scan.UserControls.MainWindowPanels;

/// <summary>
/// Interaction logic for ViewerActionPanel.xaml
/// </summary>
public partial class ViewerActionPanel : UserControl, IUpdatingPanel
{
    public ViewerActionPanel()
    {
        InitializeComponent();
        OnSettingsUpdated(this, EventArgs.Empty);
    }

    public SharedState? State { get; set; }

    /// <summary>
    /// Hidden when no state is set, when any action is running, or when the task holds no data.
    /// </summary>
    private bool ShouldShow()
    {
        if (State == null) return false;
        if (State.ActionState != ActionState.Idle) return false;
        return State.Data.HasData();
    }

    public void OnSettingsUpdated(object sender, EventArgs e)
    {
        // Skips everything in the designer, where no state exists.
        if (this.InDesignMode()) return;

        Visibility = ShouldShow() ? Visibility.Visible : Visibility.Collapsed;
        if (State == null) return;

        IsEnabled = State.SettingsPanelState != SettingsPanelState.Position;
        // Checking one box disables the other, so crop and align cannot both be switched on from
        // here; the effect appears on the next settings update.
        CropCheckBox.IsEnabled = !AlignCheckBox.IsChecked.GetValueOrDefault(defaultValue: false);
        AlignCheckBox.IsEnabled = !CropCheckBox.IsChecked.GetValueOrDefault(defaultValue: false);
    }

    private void Zoom100Button_Click(object sender, RoutedEventArgs e) => State?.Events.SendZoomChanged(this, 1.0f);
    private void ZoomFitButton_Click(object sender, RoutedEventArgs e) => State?.Events.SendZoomRequested(this, ZoomType.Selection);
    private void AlignCheckBox_CheckedChanged(object sender, RoutedEventArgs e) => State?.Events.SendAlignmentChanged(this);

    private void CropCheckBox_CheckedChanged(object sender, RoutedEventArgs e) =>
        State?.Update.SendSettingsUpdated(UpdateType.Refresh);

    public void ZoomChanged(float zoom)
    {
        // Math.Round uses banker's rounding by default; for example, a zoom of 1.5 becomes 150 and
        // shows as 150%.
        var percent = (int)Math.Round(zoom * 100);
        PercentageTextBlock.Text = $"{percent}%";
    }

    private void CropExtendButton_Click(object sender, RoutedEventArgs e) => State?.Events.SendCropExtendRequested(this);
    private void CropRetractButton_Click(object sender, RoutedEventArgs e) => State?.Events.SendCropRetractRequested(this);
}
