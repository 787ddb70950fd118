using System;
using System.Windows;
using System.Windows.Controls;
using Scan.State;
using Scan.Windows;

namespace Scan.UserControls.MainWindowPanels;

/// <summary>
/// The support button in the top bar; it opens the support dialog, which exports the support
/// package and the raw scan.
/// </summary>
public partial class SystemActionPanel : UserControl, IUpdatingPanel
{
    public SystemActionPanel()
    {
        InitializeComponent();
    }

    public SharedState? State { get; set; }

    /// <summary>
    /// The raw scan of the support dialog runs through the main window's transfer handler.
    /// </summary>
    public TransferHandler? TransferHandler { get; set; }

    public void OnSettingsUpdated(object? sender, EventArgs e)
    {
        // The main window hands over the state and the transfer handler after creating the panel.
        SupportButton.IsEnabled = State is not null && TransferHandler is not null;
    }

    private void SupportButton_Click(object sender, RoutedEventArgs e)
    {
        if (State is null || TransferHandler is null)
            return;

        SupportDialog.Show(Application.Current.MainWindow, State, TransferHandler);
    }
}
