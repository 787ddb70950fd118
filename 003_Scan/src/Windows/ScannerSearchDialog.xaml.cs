using CtxLog;
using Scan.DataTypes;
using Scan.DataTypes.Enums;
using Scan.ExtensionMethods;
using Scan.PropertyInterface;
using Scan.State;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using TELSALIA.Logic.TaskWrapper.Scanner;

namespace Scan.Windows;
/// <summary>
/// Finds the scanner: the one the engine can open, or the demo scanner in demo mode. When none is
/// found, the user can search again or connect to one of the network scanners the engine lists.
/// </summary>
public partial class ScannerSearchDialog : Window
{
  private readonly SharedState state;
  private readonly bool demoMode;
  private List<NetworkScannerInfo> networkScanners = [];
  private bool searching;

  private ScannerSearchDialog(SharedState state, bool demoMode)
  {
    this.state = state;
    this.demoMode = demoMode;

    InitializeComponent();
    HeaderPanel.Title = Properties.Resources.ScannerSearchDialog_Title;
  }

  /// <summary>
  /// True when a scanner was found; false when the user closed the dialog without one.
  /// </summary>
  public static bool Show(Window owner, SharedState state, bool demoMode)
  {
    var dialog = new ScannerSearchDialog(state, demoMode)
    {
      Owner = owner
    };

    bool? result = dialog.ShowDialogWithDisabledMainWindow();
    return result.GetValueOrDefault(false);
  }

  private async void Window_Loaded(object sender, RoutedEventArgs e)
  {
    Owner.Center(this);
    await Search("").ConfigureAwait(true);
  }

  /// <summary>
  /// Opens the scanner at the address ("" for the connected one) and closes the dialog when the
  /// engine reports it. In demo mode the engine was opened with the demo scanner, so it is only
  /// read, never reopened.
  /// </summary>
  private async Task Search(string address)
  {
    searching = true;
    Update();

    bool found;
    if(demoMode)
    {
      found = await state.Scanner.Update().ConfigureAwait(true) && state.Scanner.IsDemoScanner;
    }
    else
    {
      await state.Task.SetPropertyValue(PropertyNames.ScannerAddress, address).ConfigureAwait(true);
      var result = await state.Task.SendScannerCommand(ScannerCommandType.Reopen).ConfigureAwait(true);
      found = result.IsOK() && await state.Scanner.Update().ConfigureAwait(true);
      if(!found)
      {
        Log.WriteLine(Log.Level.Warning, $"No scanner at '{address}': {result}");
        networkScanners = await GetNetworkScanners().ConfigureAwait(true);
      }
    }

    if(found)
    {
      DialogResult = true;
      return;
    }

    searching = false;
    NetworkScannerListBox.ItemsSource = networkScanners.Select(x => x.ShownText()).ToList();
    Update();
  }

  /// <summary>
  /// The engine lists the scanners it sees on the network as three lists of the same length.
  /// </summary>
  private async Task<List<NetworkScannerInfo>> GetNetworkScanners()
  {
    var names = await state.Task.GetPropertyArray<string>(PropertyNames.NetworkScannerNames).ConfigureAwait(true);
    var models = await state.Task.GetPropertyArray<string>(PropertyNames.NetworkScannerModels).ConfigureAwait(true);
    var addresses = await state.Task.GetPropertyArray<string>(PropertyNames.NetworkScannerAddresses).ConfigureAwait(true);
    if(!names.Result.IsOK() || !models.Result.IsOK() || !addresses.Result.IsOK() ||
       names.Value == null || models.Value == null || addresses.Value == null)
    {
      Log.WriteLine(Log.Level.Warning, $"No network scanners: {names.Result}, {models.Result}, {addresses.Result}");
      return [];
    }

    int count = new[] { names.Value.Length, models.Value.Length, addresses.Value.Length }.Min();
    return Enumerable.Range(0, count)
                     .Select(i => new NetworkScannerInfo { Name = names.Value[i], Model = models.Value[i], IPAddress = addresses.Value[i] })
                     .ToList();
  }

  private void Update()
  {
    HeaderPanel.IsEnabled = !searching;
    InfoTextBlock.Text = searching
                           ? Properties.Resources.ScannerSearchDialog_SearchingText
                           : Properties.Resources.ScannerSearchDialog_NotFoundText;
    NetworkScannerListBox.IsEnabled = !searching;
    NetworkScannerListBox.Visibility = networkScanners.Count > 0 ? Visibility.Visible : Visibility.Collapsed;

    SearchButton.SetButtonState(searching ? ButtonState.Disabled : ButtonState.Primary);
    ConnectButton.SetButtonState(searching || NetworkScannerListBox.SelectedIndex < 0
                                   ? ButtonState.Disabled
                                   : ButtonState.Secondary);
    CloseButton.SetButtonState(searching ? ButtonState.Disabled : ButtonState.Secondary);
  }

  private void NetworkScannerListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
  {
    Update();
  }

  private async void SearchButton_Click(object sender, RoutedEventArgs e)
  {
    await Search("").ConfigureAwait(true);
  }

  private async void ConnectButton_Click(object sender, RoutedEventArgs e)
  {
    int index = NetworkScannerListBox.SelectedIndex;
    if(index < 0)
    {
      return;
    }

    await Search(networkScanners[index].IPAddress).ConfigureAwait(true);
  }

  private void CloseButton_Click(object sender, RoutedEventArgs e)
  {
    DialogResult = false;
  }

  private void HeaderPanel_CloseClick(object sender, RoutedEventArgs e)
  {
    DialogResult = false;
  }
}
