/*
 * Shows one settings panel at a time, chosen by the shared state's SettingsPanelState, and routes
 * both the state and each settings update to it. The constructor builds a table that pairs each
 * state with its child panel and that panel's update handler. The State setter hands the same
 * SharedState to every child. OnSettingsUpdated looks up the current state in the table, makes
 * that child visible, collapses the others and forwards the event only to the chosen one.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Scan.DataTypes.Enums;
using Scan.State;
using Scan.UserControls.MainWindowPanels;

namespace Scan.UserControls.SettingPanels;

/// <summary>
/// Shows the panel of the current SettingsPanelState, or nothing when it is Off. Only the shown
/// panel is refreshed; opening a panel sends a Refresh, so it is up to date when it appears.
/// </summary>
public partial class SettingsPanel : UserControl, IUpdatingPanel
{
    /// <summary>
    /// Each entry holds a panel together with its OnSettingsUpdated handler. A state with no entry,
    /// such as Off, matches nothing, so no child is shown.
    /// </summary>
    private readonly Dictionary<SettingsPanelState, (UIElement Panel, Action<object, EventArgs> Update)> panels;
    private SharedState? state;

    public SettingsPanel()
    {
        InitializeComponent();
        panels = new()
        {
            [SettingsPanelState.Illumination]    = (IlluminationPanel, IlluminationPanel.OnSettingsUpdated),
            [SettingsPanelState.Resolution]      = (ResolutionPanel, ResolutionPanel.OnSettingsUpdated),
            [SettingsPanelState.Quality]         = (QualityPanel, QualityPanel.OnSettingsUpdated),
            [SettingsPanelState.InputSize]       = (InputSizePanel, InputSizePanel.OnSettingsUpdated),
            [SettingsPanelState.Alpha]           = (AlphaPanel, AlphaPanel.OnSettingsUpdated),
            [SettingsPanelState.ImageType]       = (ImageTypePanel, ImageTypePanel.OnSettingsUpdated),
            [SettingsPanelState.Levels]          = (LevelsPanel, LevelsPanel.OnSettingsUpdated),
            [SettingsPanelState.Color]           = (ColorPanel, ColorPanel.OnSettingsUpdated),
            [SettingsPanelState.SharpenSmoothen] = (SharpenSmoothenPanel, SharpenSmoothenPanel.OnSettingsUpdated),
            [SettingsPanelState.RotateFlip]      = (RotateFlipPanel, RotateFlipPanel.OnSettingsUpdated),
            [SettingsPanelState.Resize]          = (ResizePanel, ResizePanel.OnSettingsUpdated),
            [SettingsPanelState.Output]          = (OutputPanel, OutputPanel.OnSettingsUpdated),
            [SettingsPanelState.Effect3d]        = (Effect3dPanel, Effect3dPanel.OnSettingsUpdated),
            [SettingsPanelState.Position]        = (PositionPanel, PositionPanel.OnSettingsUpdated),
        };
        // State is still null here, so this resolves to Off and collapses this panel and every
        // child until a state arrives.
        OnSettingsUpdated(this, EventArgs.Empty);
    }

    public SharedState? State
    {
        get => state;
        set
        {
            // The setter itself refreshes no child; the chosen panel is only filled by the next
            // OnSettingsUpdated.
            state = value;
            // Illumination, image type and 3D effect declare their State as never null.
            IlluminationPanel.State    = value!;
            ResolutionPanel.State      = value;
            QualityPanel.State         = value;
            InputSizePanel.State       = value;
            AlphaPanel.State           = value;
            ImageTypePanel.State       = value!;
            LevelsPanel.State          = value;
            ColorPanel.State           = value;
            SharpenSmoothenPanel.State = value;
            RotateFlipPanel.State      = value;
            ResizePanel.State          = value;
            OutputPanel.State          = value;
            Effect3dPanel.State        = value!;
            PositionPanel.State        = value;
        }
    }

    public void OnSettingsUpdated(object? sender, EventArgs e)
    {
        // A null State counts as Off, so the whole panel collapses.
        var current = State?.SettingsPanelState ?? SettingsPanelState.Off;
        Visibility = current == SettingsPanelState.Off ? Visibility.Collapsed : Visibility.Visible;

        foreach (var (panelState, (panel, update)) in panels)
        {
            // Visibility is reset on every child each time, so the panel of the previous state is
            // hidden. For example, switching from Resize to Levels collapses Resize, then shows
            // and refreshes Levels.
            panel.Visibility = panelState == current ? Visibility.Visible : Visibility.Collapsed;
            // The update gets the original sender, or this panel when the sender is null.
            if (panelState == current)
                update(sender ?? this, e);
        }
    }
}
