using System.Windows;
using System.Windows.Controls;

namespace Scan.Controls;

/// <summary>
/// A radio button that can show that its setting differs from the preset; the styles trigger on
/// IsSettingChanged.
/// </summary>
public class AdvancedRadioButton : RadioButton
{
    public static readonly DependencyProperty IsSettingChangedProperty =
        DependencyProperty.Register(nameof(IsSettingChanged), typeof(bool), typeof(AdvancedRadioButton), new PropertyMetadata(false));

    public bool IsSettingChanged
    {
        get => (bool)GetValue(IsSettingChangedProperty);
        set => SetValue(IsSettingChangedProperty, value);
    }
}
