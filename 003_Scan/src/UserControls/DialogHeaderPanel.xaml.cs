using System.Windows;
using System.Windows.Controls;

namespace Scan.UserControls;

/// <summary>
/// The title bar of the program's borderless dialogs: the title and a close button, whose click
/// the dialog handles through CloseClick.
/// </summary>
public partial class DialogHeaderPanel : UserControl
{
    public DialogHeaderPanel()
    {
        InitializeComponent();
    }

    public event RoutedEventHandler? CloseClick;

    public string Title
    {
        get => TitleTextBlock.Text;
        set => TitleTextBlock.Text = value;
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
        CloseClick?.Invoke(this, e);
    }
}
