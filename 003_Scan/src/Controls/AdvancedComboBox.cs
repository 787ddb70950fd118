using System.Windows.Controls;

namespace Scan.Controls;

/// <summary>
/// The program's combo box; the application resources give it its style.
/// </summary>
public class AdvancedComboBox : ComboBox
{
}
