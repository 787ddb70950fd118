/*
 * A WPF panel with undo and redo buttons. It is shown when a preset is selected or a file is open,
 * and each button is enabled from State.History's HasUndo and HasRedo flags. Clicks send a history
 * event through the shared state's event hub. Because the constructor refreshes before State is
 * assigned, the panel starts collapsed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Scan.DataTypes.Enums;
using Scan.ExtensionMethods;
using Scan.State;

namespace Scan.UserControls.MainWindowPanels;

public partial class HistoryPanel : UserControl, IUpdatingPanel
{
    public HistoryPanel()
    {
        InitializeComponent();
        OnSettingsUpdated(this, EventArgs.Empty);
    }


    #region Properties

    public SharedState? State { get; set; }

    #endregion


    #region Logic

    public bool ShouldShow()
    {
        if (State is null)
            return false;

        // A preset name on its own is enough to show the panel, even with no file open.
        return !string.IsNullOrEmpty(State.Settings.Current.Task.Preset) || State.Data.IsFileOpen();
    }

    #endregion


    #region Interface methods

    public void OnSettingsUpdated(object? sender, EventArgs e)
    {
        if (this.InDesignMode())
            return;

        Visibility = ShouldShow() ? Visibility.Visible : Visibility.Collapsed;

        if (State is null)
            return;

        // Disabled, but not hidden, while the Position settings panel is open.
        IsEnabled = State.SettingsPanelState != SettingsPanelState.Position;

        UndoButton.IsEnabled = State.History.HasUndo;
        RedoButton.IsEnabled = State.History.HasRedo;
    }

    #endregion


    #region Events Handlers

    private void UndoButton_Click(object sender, RoutedEventArgs e)
    {
        // The null-conditional call means a click before State is assigned sends nothing.
        State?.Events.SendHistoryEvent(this, HistoryEventType.Undo, 0);
    }

    private void RedoButton_Click(object sender, RoutedEventArgs e)
    {
        State?.Events.SendHistoryEvent(this, HistoryEventType.Redo, 0);
    }

    #endregion
}
