using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Scan.Controls;

/// <summary>
/// A button that can show that its setting differs from the preset; the styles trigger on
/// IsSettingChanged.
/// </summary>
public class AdvancedButton : Button
{
    /// <summary>
    /// The background of the controls that belong to the alpha features, the same as the alpha
    /// panel's.
    /// </summary>
    private static readonly Brush AlphaBackground = new SolidColorBrush(Color.FromRgb(0xFD, 0xE0, 0xDF));

    public static readonly DependencyProperty IsSettingChangedProperty =
        DependencyProperty.Register(nameof(IsSettingChanged), typeof(bool), typeof(AdvancedButton), new PropertyMetadata(false));

    public bool IsSettingChanged
    {
        get => (bool)GetValue(IsSettingChangedProperty);
        set => SetValue(IsSettingChangedProperty, value);
    }

    /// <summary>
    /// Marks the button as an alpha feature by giving it the alpha background.
    /// </summary>
    public void ApplyAlphaColors()
    {
        Background = AlphaBackground;
    }
}
