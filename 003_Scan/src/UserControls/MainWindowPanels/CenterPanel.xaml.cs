using System;
using System.Windows.Controls;
using Scan.State;

namespace Scan.UserControls.MainWindowPanels;

/// <summary>
/// The middle of the window: the viewer, with the open settings panel over its left side.
/// </summary>
public partial class CenterPanel : UserControl, IUpdatingPanel
{
    public CenterPanel()
    {
        InitializeComponent();
    }

    public SharedState? State
    {
        get => ViewerPanel.State;
        set
        {
            ViewerPanel.State = value;
            SettingsPanel.State = value;
        }
    }

    public void OnSettingsUpdated(object? sender, EventArgs e)
    {
        ViewerPanel.OnSettingsUpdated(sender ?? this, e);
        SettingsPanel.OnSettingsUpdated(sender, e);
    }
}
