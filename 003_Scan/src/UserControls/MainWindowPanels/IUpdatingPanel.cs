using System;

namespace Scan.UserControls.MainWindowPanels;

/// <summary>
/// A panel that redraws itself from the shared state whenever the settings are updated; its owner
/// passes every update on to it.
/// </summary>
public interface IUpdatingPanel
{
    void OnSettingsUpdated(object sender, EventArgs e);
}
