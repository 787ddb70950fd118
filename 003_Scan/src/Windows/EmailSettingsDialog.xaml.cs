using Scan.Helpers;
using System.Globalization;
using System.Windows;

namespace Scan.Windows;
/// <summary>
/// The mail server and the message for sending the current file by e-mail. The recipient is typed
/// or chosen from the stored addresses, which the address book manages. The choices are kept in
/// the SMTP settings, saved with the system settings, when the user sends.
/// </summary>
public partial class EmailSettingsDialog : Window
{
  private readonly SharedState state;

  private EmailSettingsDialog(SharedState state)
  {
    this.state = state;

    InitializeComponent();
    HeaderPanel.Title = Properties.Resources.EmailSettingsDialog_Title;
    Load(state.Settings.SMTP);
  }

  /// <summary>
  /// True when the user chose to send; the choices are then stored in the SMTP settings.
  /// </summary>
  public static bool Show(Window owner, SharedState state)
  {
    var dialog = new EmailSettingsDialog(state)
    {
      Owner = owner
    };

    bool? result = dialog.ShowDialogWithDisabledMainWindow();
    return result.GetValueOrDefault(false);
  }

  private void Window_Loaded(object sender, RoutedEventArgs e)
  {
    Owner.Center(this);
  }

  private void Load(SmtpSettings settings)
  {
    ServerTextBox.Text = settings.Host;
    PortTextBox.Text = settings.Port.ToString(CultureInfo.InvariantCulture);
    SslCheckBox.IsChecked = settings.UseSsl;
    UserTextBox.Text = settings.User;
    PasswordBox.Password = settings.GetPassword();
    FromTextBox.Text = settings.FromAddress;
    ToComboBox.ItemsSource = StoredEmailAddressesHelper.Deserialize();
    ToComboBox.Text = settings.To;
    SubjectTextBox.Text = settings.Subject;
    BodyTextBox.Text = settings.Body;
  }

  /// <summary>
  /// A port that is not a number gives the default port.
  /// </summary>
  private void Store(SmtpSettings settings)
  {
    settings.Host = ServerTextBox.Text.Trim();
    settings.Port = PortTextBox.Text.ParseInt().Default(SettingsHelper.SmtpPortDefault);
    settings.UseSsl = SslCheckBox.IsChecked.GetValueOrDefault(false);
    settings.User = UserTextBox.Text.Trim();
    settings.SetPassword(PasswordBox.Password);
    settings.FromAddress = FromTextBox.Text.Trim();
    settings.To = ToComboBox.Text.Trim();
    settings.Subject = SubjectTextBox.Text;
    settings.Body = BodyTextBox.Text;
    state.Settings.System.Serialize();
  }

  /// <summary>
  /// The address book stores the addresses; the list is read again afterwards, and the typed
  /// recipient stays.
  /// </summary>
  private void AddressBookButton_Click(object sender, RoutedEventArgs e)
  {
    string to = ToComboBox.Text;
    EmailAddressOptionsDialog.Show(this, to);
    ToComboBox.ItemsSource = StoredEmailAddressesHelper.Deserialize();
    ToComboBox.Text = to;
  }

  private void SendButton_Click(object sender, RoutedEventArgs e)
  {
    Store(state.Settings.SMTP);
    DialogResult = true;
  }

  private void CancelButton_Click(object sender, RoutedEventArgs e)
  {
    DialogResult = false;
  }

  private void HeaderPanel_CloseClick(object sender, RoutedEventArgs e)
  {
    DialogResult = false;
  }
}
