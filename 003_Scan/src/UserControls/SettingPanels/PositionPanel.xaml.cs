using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using TELSALIA.Logic.OS;
using TELSALIA.Logic.TaskWrapper.Scanner;
using Scan.DataTypes;
using Scan.DataTypes.Enums;
using Scan.ExtensionMethods;
using Scan.Helpers;
using Scan.State;
using Scan.UserControls.MainWindowPanels;

namespace Scan.UserControls.SettingPanels;

/// <summary>
/// The laser height view: the scan module with its five lasers, which turn green when the original
/// lies within 1 mm of the glass. Measure height starts the oscilloscope; while it runs the heights
/// are read from the engine and shown, until the same button or the stop key (F4) ends it.
/// </summary>
public partial class PositionPanel : UserControl, IUpdatingPanel
{
    /// <summary>
    /// The engine does not report new heights, so they are read five times a second.
    /// </summary>
    private readonly DispatcherTimer heightTimer = new() { Interval = TimeSpan.FromMilliseconds(200) };
    private HeightData[] heights = ToHeightData(LaserMetaData.Default);

    public PositionPanel()
    {
        InitializeComponent();
        heightTimer.Tick += HeightTimer_Tick;
        ScanModulePanel.LaserSelectionChanged += (_, _) => ShowHeights();
    }

    public SharedState? State { get; set; }

    /// <summary>
    /// Set by the main window when the oscilloscope transfer starts: the heights are then read
    /// until the transfer has ended, and the laser selection is locked meanwhile.
    /// </summary>
    public bool TransferStarting
    {
        get => heightTimer.IsEnabled;
        set
        {
            ScanModulePanel.UpdateEnabling(value);
            if (value)
                heightTimer.Start();
            else
                heightTimer.Stop();
        }
    }

    public void OnSettingsUpdated(object? sender, EventArgs e)
    {
        if (this.InDesignMode() || State is null)
            return;

        ShowHeights();
    }

    private async void HeightTimer_Tick(object? sender, EventArgs e)
    {
        if (State is null)
            return;

        // Back to idle means the oscilloscope was stopped or failed.
        if (State.ActionState == ActionState.Idle)
            TransferStarting = false;
        else if (State.ActionState == ActionState.Oscilloscope)
            heights = ToHeightData(await State.Task.GetLaserMetaData().ConfigureAwait(true));

        ShowHeights();
    }

    private static HeightData[] ToHeightData(LaserMetaData data) =>
        data.lasers.Select(x => new HeightData { Trusted = x.trusted, HeightInch = x.heightInch }).ToArray();

    /// <summary>
    /// Without a selection every laser counts, so the selected figures are those of all lasers.
    /// The main window stays usable while the oscilloscope runs, so it is stopped here too.
    /// </summary>
    private void ShowHeights()
    {
        if (State is null)
            return;

        var running = State.ActionState == ActionState.Oscilloscope;
        StartButton.Content = running ? State.ActionState.StopButtonText() : "Measure height";
        var statistics = ScanModulePanel.UpdateLaserGui(running, heights);
        // No trusted height gives an average of NaN.
        HeightTextBlock.Text = float.IsNaN(statistics.AverageSelected)
            ? "---"
            : $"Average {FormatHeight(statistics.AverageSelected)}, highest {FormatHeight(statistics.MaxSelected)}";
    }

    private string FormatHeight(float heightInch)
    {
        var units = State!.Settings.System.Units;
        var height = UnitsHelper.ChangeUnits(heightInch, UnitType.inch, units);
        return $"{height.ToString(units == UnitType.mm ? "N1" : "N3", Culture.UICulture)} {units}";
    }

    private void StartButton_Click(object sender, RoutedEventArgs e)
    {
        if (State?.ActionState == ActionState.Oscilloscope)
            State.Events.SendStopScanPressed(this);
        else
            State?.Events.SendStartOscilloscope(this);
    }

    private void AllLasersButton_Click(object sender, RoutedEventArgs e)
    {
        ScanModulePanel.ClearLaserSelection();
    }
}
