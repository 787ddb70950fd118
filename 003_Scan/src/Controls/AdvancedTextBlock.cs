using System.Windows;
using System.Windows.Controls;

namespace Scan.Controls;

/// <summary>
/// A text block whose background the styles switch when AlternateBackgroundColor is set.
/// </summary>
public class AdvancedTextBlock : TextBlock
{
    public static readonly DependencyProperty AlternateBackgroundColorProperty =
        DependencyProperty.Register(nameof(AlternateBackgroundColor), typeof(bool), typeof(AdvancedTextBlock), new PropertyMetadata(false));

    public bool AlternateBackgroundColor
    {
        get => (bool)GetValue(AlternateBackgroundColorProperty);
        set => SetValue(AlternateBackgroundColorProperty, value);
    }
}
