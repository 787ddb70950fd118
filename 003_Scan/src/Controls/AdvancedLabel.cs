using System.Windows;
using System.Windows.Controls;

namespace Scan.Controls;

/// <summary>
/// A label that can show that its setting differs from the default; the styles trigger on
/// IsSettingChanged.
/// </summary>
public class AdvancedLabel : Label
{
    public static readonly DependencyProperty IsSettingChangedProperty =
        DependencyProperty.Register(nameof(IsSettingChanged), typeof(bool), typeof(AdvancedLabel), new PropertyMetadata(false));

    public bool IsSettingChanged
    {
        get => (bool)GetValue(IsSettingChangedProperty);
        set => SetValue(IsSettingChangedProperty, value);
    }
}
