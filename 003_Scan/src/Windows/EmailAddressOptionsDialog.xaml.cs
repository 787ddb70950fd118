using CtxLog;
using Scan.DataTypes;
using Scan.ExtensionMethods;
using Scan.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Scan.Windows;
/// <summary>
/// Represents a dialog for managing email address options.
/// </summary>
public partial class EmailAddressOptionsDialog : Window
{
  private readonly Brush addressTextBoxForegroundBrush;
  private readonly Brush warningTextBlockForegroundBrush;
  private readonly Brush warningBrush;
  public ObservableCollection<string> AddressEntries { get; set; } = [];
  /// <summary>
  /// Kept as a working copy of what is on disk. GetStoredAddresses overwrites it on every Update,
  /// so any edit must be serialized before Update runs.
  /// </summary>
  private List<string> storedAddresses = [];
  /// <summary>
  /// Holds the text just saved, so Save stays disabled until the text is edited. Any edit clears it
  /// for good.
  /// </summary>
  private string lastSaved = "";

  /// <summary>
  /// Initializes a new instance of the <see cref="EmailAddressOptionsDialog"/> class.
  /// </summary>
  /// <param name="currentAddress">The current email address.</param>
  private EmailAddressOptionsDialog(string currentAddress)
  {
    InitializeComponent();
    DataContext = this;

    // ReSharper disable PossibleNullReferenceException
    addressTextBoxForegroundBrush = AddressTextBox.Foreground;
    warningTextBlockForegroundBrush = WarningTextBlock.Foreground;
    warningBrush = ResourceHelper.WarningBrush;
    AddressTextBox.Text = currentAddress;
    // ReSharper restore PossibleNullReferenceException
  }

  /// <summary>
  /// Gets the current email address.
  /// </summary>
  public string CurrentAddress => AddressTextBox.Text;

  /// <summary>
  /// Shows the email address options dialog.
  /// </summary>
  /// <param name="owner">The owner window.</param>
  /// <param name="currentAddress">The current email address.</param>
  /// <returns>True if the dialog was accepted; otherwise, false.</returns>
  public static bool Show(Window owner, string currentAddress)
  {
    var dialog = new EmailAddressOptionsDialog(currentAddress)
    {
      Owner = owner
    };

    bool? result = dialog.ShowDialogWithDisabledMainWindow();
    return result.GetValueOrDefault(false);
  }

  /// <summary>
  /// Handles the Loaded event of the Window control.
  /// </summary>
  /// <param name="sender">The source of the event.</param>
  /// <param name="e">The event data.</param>
  private void Window_Loaded(object sender, RoutedEventArgs e)
  {
    Owner.Center(this);
    Update();
  }

  /// <summary>
  /// Handles the SizeChanged event of the Window control.
  /// </summary>
  /// <param name="sender">The source of the event.</param>
  /// <param name="e">The event data.</param>
  private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
  {
    Owner.Center(this);
  }

  /// <summary>
  /// Updates the email address list and buttons state.
  /// </summary>
  private void Update()
  {
    GetStoredAddresses();
    UpdateSave();
    UpdateModifyButtons();

    // Selection is cleared after every reload, so Remove and Export stay enabled until then.
    // Export is the only action that uses the selection afterwards.
    AddressListBox.SelectedItems.Clear();
  }

  /// <summary>
  /// Retrieves the stored email addresses.
  /// </summary>
  private void GetStoredAddresses()
  {
    storedAddresses = StoredEmailAddressesHelper.Deserialize();

    AddressEntries.Clear();
    storedAddresses.ForEach(AddressEntries.Add);
  }

  /// <summary>
  /// Updates the state of the save button and email address textbox based on the input.
  /// </summary>
  private void UpdateSave()
  {
    string current = AddressTextBox.Text;
    // Clears lastSaved once the text differs. Typing the saved address again will then not count
    // as unchanged, and the duplicate check handles it instead.
    if(lastSaved != current)
    {
      lastSaved = "";
    }

    if(lastSaved == current)
    {
      AddressTextBox.Foreground = addressTextBoxForegroundBrush;
      WarningTextBlock.Foreground = warningTextBlockForegroundBrush;
      WarningTextBlock.Text = "";

      SaveButton.IsEnabled = false;
      return;
    }

    // Duplicates are matched ignoring case, the same rule Import uses when merging.
    bool alreadyExists = storedAddresses.Any(x => x.Equals(current, StringComparison.OrdinalIgnoreCase));
    if(alreadyExists)
    {
      AddressTextBox.Foreground = warningBrush;
      WarningTextBlock.Foreground = warningBrush;
      WarningTextBlock.Text = Properties.Resources.EmailAddressOptionsDialog_AddressAlreadyExists;

      SaveButton.IsEnabled = false;
      return;
    }

    // Text that is not an address disables Save without a warning, so partial input while typing
    // does not show an error.
    bool isEmail = AddressTextBox.Text.IsEmail();
    if(!isEmail)
    {
      AddressTextBox.Foreground = addressTextBoxForegroundBrush;
      WarningTextBlock.Foreground = warningTextBlockForegroundBrush;
      WarningTextBlock.Text = "";

      SaveButton.IsEnabled = false;
      return;
    }

    AddressTextBox.Foreground = addressTextBoxForegroundBrush;
    WarningTextBlock.Foreground = warningTextBlockForegroundBrush;
    WarningTextBlock.Text = "";

    SaveButton.IsEnabled = true;
  }

  /// <summary>
  /// Updates the state of the modify buttons based on the selection in the email address list.
  /// </summary>
  private void UpdateModifyButtons()
  {
    RemoveButton.IsEnabled = AddressListBox.SelectedItems.Count > 0;
    ExportButton.IsEnabled = AddressListBox.SelectedItems.Count > 0;
  }

  private void AddressTextBox_TextChanged(object sender, TextChangedEventArgs e)
  {
    Dispatcher.Invoke(UpdateSave);
  }

  /// <summary>
  /// Handles the Click event of the SaveButton control.
  /// </summary>
  /// <param name="sender">The source of the event.</param>
  /// <param name="e">The event data.</param>
  private void SaveButton_Click(object sender, RoutedEventArgs e)
  {
    storedAddresses.Add(AddressTextBox.Text);
    // Sorted with the default comparer before storing. Import and Remove keep whatever order they
    // produce, so the stored list is only sorted after a Save.
    storedAddresses.Sort();

    StoredEmailAddressesHelper.Serialize(storedAddresses);

    lastSaved = AddressTextBox.Text;
    Update();
  }

  /// <summary>
  /// Handles the SelectionChanged event of the AddressListBox control.
  /// </summary>
  /// <param name="sender">The source of the event.</param>
  /// <param name="e">The event data.</param>
  private void AddressListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
  {
    UpdateModifyButtons();
  }

  /// <summary>
  /// Handles the Click event of the RemoveButton control.
  /// </summary>
  /// <param name="sender">The source of the event.</param>
  /// <param name="e">The event data.</param>
  private void RemoveButton_Click(object sender, RoutedEventArgs e)
  {
    List<string> selected = AddressListBox.SelectedItems.Cast<string>().ToList();
    if(selected.Count == 0)
    {
      return;
    }
    // Removal matches the selected strings exactly, with case; every stored copy of a selected
    // string is removed.
    storedAddresses = storedAddresses.Where(x => !selected.Contains(x)).ToList();

    StoredEmailAddressesHelper.Serialize(storedAddresses);
    Update();
  }

  /// <summary>
  /// Imports email addresses from a file.
  /// </summary>
  /// <param name="filename">The name of the file to import from.</param>
  /// <returns>List of imported email addresses.</returns>
  private static List<string> Import(string filename)
  {
    try
    {
      return StoredEmailAddressesHelper.Deserialize(filename);
    }
    catch(Exception e)
    {
      Log.WriteLine(Log.Level.Error, $"Unable to import: {filename}");
      Log.LogException(e);
      // A failed import is logged and yields an empty list, so the merge below still runs and
      // rewrites the stored list unchanged apart from de-duplication.
      return [];
    }
  }

  /// <summary>
  /// Handles the Click event of the ImportButton control.
  /// </summary>
  /// <param name="sender">The source of the event.</param>
  /// <param name="e">The event data.</param>
  private void ImportButton_Click(object sender, RoutedEventArgs e)
  {
    string? filename = FileDialogHelper.ShowLoadXmlFile(this, Properties.Resources.EmailAddressOptionsDialog_ExportFilename);
    if(filename == null)
    {
      return;
    }

    List<string> imported = Import(filename);
    storedAddresses = storedAddresses
      .Concat(imported)
      .GroupBy(x => x.ToUpperInvariant())
      .Select(x => x.First())
      .ToList();

    StoredEmailAddressesHelper.Serialize(storedAddresses);
    Update();
  }

  /// <summary>
  /// Handles the Click event of the ExportButton control.
  /// </summary>
  /// <param name="sender">The source of the event.</param>
  /// <param name="e">The event data.</param>
  private void ExportButton_Click(object sender, RoutedEventArgs e)
  {
    string? filename = FileDialogHelper.ShowSaveXmlFile(this, Properties.Resources.EmailAddressOptionsDialog_ExportFilename);
    if(filename == null)
    {
      return;
    }

    // Only the selected addresses are exported, which is why Export is disabled with nothing
    // selected.
    var selected = AddressListBox.SelectedItems.Cast<string>().ToList();
    StoredEmailAddressesHelper.Serialize(filename, selected);
  }

  /// <summary>
  /// Handles the CloseClick event of the header panel control.
  /// </summary>
  /// <param name="sender">The source of the event.</param>
  /// <param name="e">The event data.</param>
  private void HeaderPanel_CloseClick(object sender, RoutedEventArgs e)
  {
    DialogResult = false;
    Close();
  }
}
