/*
 * Reports whether a WPF content control is being rendered inside a visual designer.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace Scan.ExtensionMethods;

public static class ContentControlExtensions
{
    public static bool InDesignMode(this ContentControl control)
    {
        return DesignerProperties.GetIsInDesignMode(control);
    }
}
