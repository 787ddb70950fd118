using System;
using System.Windows;
using System.Windows.Controls;

namespace Scan.UserControls;

/// <summary>
/// One laser of the scan module: its line, the line's extension, the height arrow, and a check box
/// to select it, labelled with the laser's letter.
/// </summary>
public partial class LaserPanel : UserControl
{
    public LaserPanel()
    {
        InitializeComponent();
    }

    public event EventHandler? CheckedChanged;

    /// <summary>
    /// The laser's letter, shown as the label.
    /// </summary>
    public string Laser
    {
        get => LaserLabel.Content as string ?? "";
        set => LaserLabel.Content = value;
    }

    private void LaserCheckBox_CheckedChanged(object sender, RoutedEventArgs e)
    {
        CheckedChanged?.Invoke(this, EventArgs.Empty);
    }
}
