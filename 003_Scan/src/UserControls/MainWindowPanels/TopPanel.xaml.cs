/*
 * Top bar of the main window, which passes the shared state and each settings update down to its
 * four child panels. It fills a close drop-down with minimize, exit, sleep and shut-down entries,
 * and runs the chosen action when the drop-down closes. Exit, sleep and shut-down are raised as
 * events on the shared state rather than performed here. On each update it shows either the preset
 * panel or the close-file button, depending on whether a file is open.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Scan.UserControls.MainWindowPanels;

/// <summary>
/// Interaction logic for TopPanel.xaml
/// </summary>
public partial class TopPanel : UserControl, IUpdatingPanel
{
    /// <summary>
    /// Bound through DataContext, which the constructor sets to the panel itself.
    /// </summary>
    public ObservableCollection<ValueTextEntry<int>> CloseEntries { get; } = new ObservableCollection<ValueTextEntry<int>>();

    public TopPanel()
    {
        InitializeComponent();
        DataContext = this;
        // Runs while state is still null, so the close combo box starts disabled and the
        // visibility updates are skipped.
        OnSettingsUpdated(this, EventArgs.Empty);
        UpdateCloseEntries();
    }

    private SharedState? state;
    public SharedState? State
    {
        get => state;
        // The setter only hands the state to the child panels; it does not refresh them, so a
        // settings update has to follow.
        set
        {
            state = value;
            PresetPanel.State = state;
            HistoryPanel.State = state;
            FileActionPanel.State = state;
            SystemActionPanel.State = state;
        }
    }

    private void UpdateCloseEntries()
    {
        CloseEntries.SetRange<int>(new List<ValueTextEntry<int>>
        {
            new() { Value = (int)SpecialCloseEntry.Minimize, Text = Properties.Resources.TopPanel_MinimizeEntry },
            new() { Value = (int)SpecialCloseEntry.Close, Text = Properties.Resources.Button_Exit },
            new() { Value = (int)SpecialCloseEntry.Sleep, Text = Properties.Resources.Button_Sleep },
            new() { Value = (int)SpecialCloseEntry.ShutDown, Text = Properties.Resources.Button_ShutDown }
        });
    }

    /// <summary>
    /// Being async void, the child panels refresh synchronously, while the combo box state and the
    /// lines after the await are applied only after ShouldEnableMainWindow completes; exceptions
    /// there are not returned to the caller.
    /// </summary>
    public async void OnSettingsUpdated(object sender, EventArgs e)
    {
        PresetPanel.OnSettingsUpdated(sender, e);
        HistoryPanel.OnSettingsUpdated(sender, e);
        FileActionPanel.OnSettingsUpdated(sender, e);
        SystemActionPanel.OnSettingsUpdated(sender, e);
        CloseComboBox.IsEnabled =
            state is not null && await state.ActionState.ShouldEnableMainWindow(state.Scanner, state.StopPressed);

        if (state is null) return;
        PresetPanel.Visibility = state.Data.IsFileOpen() ? Visibility.Hidden : Visibility.Visible;
        CloseFileButton.Visibility = state.Data.IsFileOpen() ? Visibility.Visible : Visibility.Hidden;
        // The close-file button stays visible but disabled while the settings panel is in its
        // Position state.
        CloseFileButton.IsEnabled = state.SettingsPanelState != SettingsPanelState.Position;
    }

    private void CloseComboBox_DropDownClosed(object sender, EventArgs e)
    {
        // With no selection, SelectedValue is not an int and nothing happens.
        if (CloseComboBox.SelectedValue is not int entry) return;
        switch (entry)
        {
            case (int)SpecialCloseEntry.Minimize: Minimize(); break;
            case (int)SpecialCloseEntry.Close: CloseProgram(); break;
            case (int)SpecialCloseEntry.Sleep: Sleep(); break;
            case (int)SpecialCloseEntry.ShutDown: ShutDown(); break;
            default: Log.WriteLine(Log.Level.Error, $"Unknown value: {entry}"); break;
        }

        // Clearing the selection lets the same entry be chosen again and makes a later close
        // without choosing a no-op.
        CloseComboBox.SelectedIndex = -1;
    }

    private static void Minimize() => Application.Current.MainWindow.WindowState = WindowState.Minimized;
    private void CloseProgram() => State?.Events.SendCloseProgramPressed(this);
    private void Sleep() => State?.Events.SendSleepPressed(this);
    private void ShutDown() => State?.Events.SendShutDownPressed(this);

    /// <summary>
    /// Negative values keep these entries apart from ordinary non-negative values in the
    /// ValueTextEntry list.
    /// </summary>
    private enum SpecialCloseEntry
    {
        Minimize = -10,
        Close = -20,
        Sleep = -30,
        ShutDown = -40
    }

    private void CloseFileButton_Click(object sender, RoutedEventArgs e)
    {
        State?.Events.SendCloseImagePressed(this);
    }
}
