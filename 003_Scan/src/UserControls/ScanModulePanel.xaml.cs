/*
 * Colours a row of five laser panels by the measured height each one reports, and works out
 * average and maximum height over all lasers and over the checked ones. The five panels are always
 * used in the fixed order AB, BC, CD, DE, EF, so an index in a selection list matches an index in
 * the height array. A checkbox change shows or hides that panel's line extension and then raises
 * LaserSelectionChanged. Callers are expected to call UpdateLaserGui on each new set of heights.
 * While autofocus runs they call UpdateEnabling to lock the checkboxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using Scan.ExtensionMethods;
using Scan.DataTypes.Enums;
using Scan.Helpers;
using System.CodeDom.Compiler;
using TELSALIA.Logic.OS;
using Scan.DataTypes;

namespace Scan.UserControls;

public partial class ScanModulePanel
{
    /// <summary>
    /// Brush colour for a laser within 1 mm of the target height. It is used for the rectangles and
    /// for the label text.
    /// </summary>
    private readonly Color greenLine = (Color)ColorConverter.ConvertFromString("#118F16")!;
    public ScanModulePanel()
    {
        InitializeComponent();
        // Brings the line extensions in line with the checkbox states before any handler is
        // attached.
        UpdateLineExtensionsVisibility();

        foreach (LaserPanel panel in this.LaserPanels)
        {
            panel.CheckedChanged += this.Laser_OnCheckedChanged;
        }
        
        // The designer has no OEM images, so the image setup below is skipped there.
        if (this.InDesignMode())
        {
            return;
        }

        this.BridgePositionImage.SetOemImage("Scanner_HD-Torriro-42_sideview.png", "Scanner_SmartLF-ivo-6000_sideview.png");
    }

    // Events:
    public event EventHandler? LaserSelectionChanged;

    // Private properties:
    private LaserPanel[] LaserPanels => new[] { LaserABPanel, LaserBCPanel, LaserCDPanel, LaserDEPanel, LaserEFPanel };

    // Public methods:
    public void ClearLaserSelection()
    {
        foreach (LaserPanel laserPanel in this.LaserPanels)
        {
            laserPanel.LaserCheckBox.IsChecked = false;
        }
    }

    /// <summary>
    /// Returns the panel indices of the checked lasers, in ascending order. For example, if only CD
    /// and EF are checked, the result is [2, 4].
    /// </summary>
    public List<int> GetLaserSelection() =>
        LaserPanels.Select((x, i) => new { x, i })
            .Where(y => y.x.LaserCheckBox.IsChecked.GetValueOrDefault(false))
            .Select(y => y.i)
            .ToList();

    /// <summary>
    /// Locks every laser checkbox while autofocus runs, so the selection cannot change in the
    /// middle of a run.
    /// </summary>
    public void UpdateEnabling(bool autoFocusRunning)
    {
        foreach (LaserPanel laserPanel in this.LaserPanels)
        {
            laserPanel.LaserCheckBox.IsEnabled = !autoFocusRunning;
        }
    }

    // Private methods:
    private void UpdateLineExtensionsVisibility()
    {
        if (this.InDesignMode())
        {
            return;
        }

        foreach (LaserPanel laserPanel in this.LaserPanels)
        {
            laserPanel.LaserRectangleExtension.Visibility =
                laserPanel.LaserCheckBox.IsChecked.GetValueOrDefault(false) ? Visibility.Visible : Visibility.Collapsed;
        }
    }

    /// <summary>
    /// heightData must hold at least five entries, one per panel in the same order. An empty
    /// selection counts as every laser being selected.
    /// </summary>
    public MeasuredHeightStatisticsInch UpdateLaserGui(bool running, HeightData[] heightData)
    {
        LaserPanel[] panels = LaserPanels;
        bool selectAllLasers = GetLaserSelection().Count == 0;
        float heightValuesSum = 0.0f;
        float maxHeightValue = Single.MinValue;
        int heightValuesCount = 0;
        float heightValuesSumSelected = 0.0f;
        float maxHeightValueSelected = Single.MinValue;
        int heightValuesCountSelected = 0;
        
        for (int i = 0; i < panels.Length; i++)
        {
            bool laserSelected = selectAllLasers || panels[i].LaserCheckBox.IsChecked.GetValueOrDefault(false);
            // Data only counts while scanning and when the entry is marked Trusted. Otherwise the
            // panel is drawn in its neutral state and left out of the statistics.
            bool hasMetaData = running && heightData[i].Trusted;
            bool laserAndHasMetaData = laserSelected && hasMetaData;
            
            float heightInch = heightData[i].HeightInch;
            float absoluteHeightMm = UnitsHelper.ChangeUnits(Math.Abs(heightInch),
                UnitType.inch, UnitType.mm);
            // Example: 0.03 inch becomes 0.762 mm, which is within 1 mm, so the lines and the
            // label turn green and the arrow is hidden.
            bool isClose = laserAndHasMetaData && absoluteHeightMm <= 1.0f;
            
            this.UpdateLine(panels[i].LaserRectangle, isClose);
            this.UpdateLine(panels[i].LaserRectangleExtension, isClose);
            this.UpdateLabel(panels[i].LaserLabel, laserAndHasMetaData, isClose);
            UpdateArrow(panels[i].LaserArrowPath, laserAndHasMetaData, heightInch,
                absoluteHeightMm, isClose);

            // The overall figures include every trusted laser whether selected or not. The
            // Selected figures only add lasers that pass laserSelected.
            if (hasMetaData)
            {
                heightValuesSum += heightInch;
                maxHeightValue = Math.Max(maxHeightValue, heightInch);
                heightValuesCount++;

                if (laserSelected)
                {
                    heightValuesSumSelected += heightInch;
                    maxHeightValueSelected = Math.Max(maxHeightValueSelected, heightInch);
                    heightValuesCountSelected++;
                }
            }
        }

        // With a count of zero the float division 0/0 yields NaN, and the matching Max stays
        // Single.MinValue.
        heightValuesSum /= heightValuesCount;
        heightValuesSumSelected /= heightValuesCountSelected;
        
        return new MeasuredHeightStatisticsInch
        {
            Average = heightValuesSum,
            AverageSelected = heightValuesSumSelected,
            Max = maxHeightValue,
            MaxSelected = maxHeightValueSelected,
        };
    }

    /// <summary>
    /// Draws a triangle that points up for a positive height and down for a negative one, since the
    /// WPF y axis grows downward. Its size grows with the distance and is clamped to 5..20.
    /// </summary>
    private static void UpdateArrow(Path arrow, bool hasMetaData, float heightInch, float absoluteHeightMm, bool isClose)
    {
        arrow.Visibility = hasMetaData && !isClose ? Visibility.Visible : Visibility.Collapsed;
        if (hasMetaData)
        {
            // Example: -0.1 inch is 2.54 mm, so the size is 6.54, yNear is 20 and the tip sits at
            // yFar 26.54, below the line.
            float arrowSize = Math.Clamp(absoluteHeightMm + 4f, 5f, 20f);
            float yNear = 20f * (heightInch < 0 ? 1 : -1);
            float yFar = (arrowSize + 20f) * (heightInch < 0 ? 1 : -1);

            string pathStr = Culture.AsNeutral(() =>
                $"M 0,{yNear} L {arrowSize},{yNear} 0,{yFar} {-arrowSize},{yNear} 0,{yNear}" );
            arrow.Data = Geometry.Parse(pathStr);
        }
    }

    /// <summary>
    /// Black means no usable data, green means within 1 mm, and white means the laser is off
    /// target.
    /// </summary>
    private void UpdateLabel(Label label, bool hasMetaData, bool isClose)
    {
        if (!hasMetaData)
        {
            label.Foreground = new SolidColorBrush(Colors.Black);
            return;
        }

        if (isClose)
        {
            label.Foreground = new SolidColorBrush(greenLine);
            return;
        }

        label.Foreground = new SolidColorBrush(Colors.White);
    }

    private void UpdateLine(Rectangle line, bool isClose)
    {
        line.Fill = new SolidColorBrush(isClose ? this.greenLine : Colors.Black);
    }

    /// <summary>
    /// Checkbox events raised before initialization completes are ignored, so no listener hears
    /// about setup-time state.
    /// </summary>
    private void Laser_OnCheckedChanged(object? sender, EventArgs e)
    {
        if (!this.IsInitialized)
        {
            return;
        }
        
        UpdateLineExtensionsVisibility();
        LaserSelectionChanged?.Invoke(this, EventArgs.Empty);
    }
}
