/*
 * Main viewer area that switches between a logo and the image grid, depending on the action state
 * and whether data is loaded. It also shows a suggestion line under fixed conditions and fills its
 * text from detected suggestion flags. A zoom request is raised whenever the suggestion line
 * appears or disappears. Logo images are set once at construction outside the designer.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scan.UserControls.MainWindowPanels;

/// <summary>
/// Interaction logic for ViewerPanel.xaml
/// </summary>
public partial class ViewerPanel : UserControl, IUpdatingPanel
{
    public ViewerPanel()
    {
        InitializeComponent();
        DataContext = this;
        OnSettingsUpdated(this, EventArgs.Empty);
        // The initial update returns early because State is still null, and the logo images are
        // skipped in design mode.
        if (this.InDesignMode()) return;
        ProductImage.SetOemImage(belmetorImage: "Logo_NextimageTorriro.png", lorbevikImage: "Logo_SmartWorksIvo.png");
        CompanyImage.SetOemImage(belmetorImage: "Logo_Belmetor.png", lorbevikImage: "Logo_Lorbevik.png");
    }

    public SharedState? State { get; set; }

    public void OnSettingsUpdated(object sender, EventArgs e)
    {
        if (State == null) return;

        // ShouldShowLogo decides from the action state and data presence; logo and grid always get
        // opposite visibilities.
        var showLogo = State.ActionState.ShouldShowLogo(State.Data.HasData());
        LogoControl.Visibility = showLogo ? Visibility.Visible : Visibility.Collapsed;
        ViewerGrid.Visibility = showLogo ? Visibility.Collapsed : Visibility.Visible;
        UpdateSuggestion();
    }

    private void UpdateSuggestion()
    {
        if (State is null) return;
        // Suggestions need all of the following: the alpha setting on, an idle state, data loaded,
        // no file open, and a scanner that is not the demo scanner.
        var visibility = State.Settings.Alpha.ShowSuggestions && State.ActionState == ActionState.Idle
            && State.Data.HasData() && !State.Data.IsFileOpen() && !State.Scanner.IsDemoScanner
            ? Visibility.Visible
            : Visibility.Collapsed;

        // The zoom request is sent only when the visibility actually changes, not on every
        // settings update.
        if (SuggestionTextBlock.Visibility != visibility)
        {
            SuggestionTextBlock.Visibility = visibility;
            State.Events.SendZoomRequested(this, ZoomType.CurrentlyShown);
        }

        if (SuggestionTextBlock.Visibility == Visibility.Visible)
        {
            SuggestionTextBlock.Text = GetBestSuggestion();
            // An empty suggestion, which occurs when no overexposure case applies, switches the
            // text block to its alternate background.
            SuggestionTextBlock.AlternateBackgroundColor = string.IsNullOrEmpty(SuggestionTextBlock.Text);
        }
    }

    private string GetBestSuggestion()
    {
        if (State is null) return string.Empty;

        // The overexposure hint is given only when the overexposure flag is set and the lamp lever
        // is not already in the DownDown position; otherwise the result is empty.
        var exposure = State.Settings.Temporary.Suggestions.HasFlag(SuggestionType.Overexposure) &&
                       State.Settings.Current.Task.Scan.Illumination.LampLeverPosition != LampLeverPosition.DownDown
            ? "Overexposure detected in selected area" + Environment.NewLine +
              "Try scanning with both lamp levers down to reduce reflections"
            : string.Empty;

        return exposure;
    }
}
