using System.Windows.Controls;

namespace Scan.Controls;

/// <summary>
/// The program's text box; the application resources give it its style.
/// </summary>
public class AdvancedTextBox : TextBox
{
}
