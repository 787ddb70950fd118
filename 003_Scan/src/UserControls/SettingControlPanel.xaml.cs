/*
 * Wraps a slider, an optional "auto" checkbox and a reset button into one setting editor that
 * remembers its default value. Init or InitAsInt configures the range, step, value and defaults.
 * The private Init overload shows the auto checkbox only when auto options are given. Every
 * slider, checkbox or IsEnabled change goes through Update, which recomputes the enabled state,
 * the displayed text and whether the setting differs from its default. Slider and checkbox changes
 * are then forwarded as ValueChanged and AutoChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TELSALIA.Logic.OS;
using Scan.DataTypes;

namespace Scan.UserControls;

public partial class SettingControlPanel
{
    public SettingControlPanel()
    {
        InitializeComponent();
        // Runs before any Init, with Default 0 and Decimals 0, so the label and reset button have
        // a valid state from the start.
        Update();
    }

    // Events:
    public event EventHandler<RoutedPropertyChangedEventArgs<double>>? ValueChanged;
    public event EventHandler<RoutedEventArgs>? AutoChanged;

    // Properties:
    public double Default { get; private set; }
    public bool DefaultAuto { get; private set; }
    public int Decimals { get; private set; }
    public double Value { get => SettingSlider.Value; set => SettingSlider.Value = value; }

    public int ValueAsInt
    {
        // Convert.ToInt32 rounds halves to even, so 2.5 reads as 2 and 3.5 as 4.
        get => Convert.ToInt32(Value);
        set => Value = value;
    }

    public bool AutoValue => AutoCheckBox.IsChecked.GetValueOrDefault(false);
    
    // Public methods:
    public void InitAsInt(SettingControlOptionsAsInt options, SettingControlAutoOptions? autoOptions = null)
    {
        Init(autoOptions);
            
        Decimals = 0;
        Default = options.Default;
        SettingSlider.Minimum = options.Min;
        SettingSlider.Maximum = options.Max;
        SettingSlider.SmallChange = options.Inc;
        SettingSlider.LargeChange = options.Inc;
        SettingSlider.TickFrequency = options.Inc;
        // If this changes the slider value, SettingSlider_ValueChanged runs and raises
        // ValueChanged during initialisation.
        SettingSlider.Value = options.Value;
            
        this.Update();
    }

    public void Init(SettingControlOptions options, SettingControlAutoOptions? autoOptions = null)
    {
        Init(autoOptions);

        Decimals = options.Decimals;
        Default = options.Default;
        SettingSlider.Minimum = options.Min;
        SettingSlider.Maximum = options.Max;
        SettingSlider.SmallChange = options.Inc;
        SettingSlider.LargeChange = options.Inc;
        SettingSlider.TickFrequency = options.Inc;
        SettingSlider.Value = options.Value;

        this.Update();
    }
    
    // Private methods:
    private void Init(SettingControlAutoOptions? autoOptions)
    {
        AutoStackPanel.Visibility = autoOptions is null ? Visibility.Collapsed : Visibility.Visible;
        if (autoOptions is not null)
        {
            AutoCheckBox.IsChecked = autoOptions.Value.Value;
            DefaultAuto = autoOptions.Value.Default;
        }
        else
        {
            // Without auto options the auto state counts as off by default. AutoValue is then
            // compared against false in Update.
            DefaultAuto = false;
        }
    }

    private void ResetButton_Click(object sender, RoutedEventArgs e)
    {
        // IsVisible is also false when this control or a parent is hidden, and in that case the
        // auto state is not reset.
        if (AutoCheckBox.IsVisible)
        {
            AutoCheckBox.IsChecked = DefaultAuto;
        }

        SettingSlider.Value = Default;
    }

    private void SettingSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        this.Update();
        this.ValueChanged?.Invoke(this, e);
    }

    private void Update()
    {
        // The setting counts as default when the auto state matches its default. If auto is on by
        // default, the slider value is ignored; otherwise the slider must be within 1e-6 of
        // Default.
        bool isDefault = DefaultAuto == AutoValue && (DefaultAuto || Math.Abs(SettingSlider.Value - Default) < 1e-6);
        bool isEnabled = this.IsEnabled && !AutoValue;
            
        SettingSlider.IsEnabled = isEnabled;
        SettingLabel.IsEnabled = isEnabled;
        SettingLabel.IsSettingChanged = !isDefault;
        // The N format uses Decimals. With Decimals 2, the value 1234.5 shows two decimals and
        // group separators. In auto mode the label shows "---" instead.
        SettingLabel.Content = isEnabled ? SettingSlider.Value.ToString($"N{Decimals}", Culture.UICulture) : "---";
            
        ResetButton.IsEnabled = !isDefault;
    }

    private void AutoCheckBox_CheckedChanged(object sender, RoutedEventArgs e)
    {
        this.Update();
        this.AutoChanged?.Invoke(this, e);
    }

    private void UserControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        this.Update();
    }
}
