using Scan.Helpers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DrawingPrinterSettings = System.Drawing.Printing.PrinterSettings;
using PaperSource = System.Drawing.Printing.PaperSource;
using PrinterResolution = System.Drawing.Printing.PrinterResolution;
using PrinterResolutionKind = System.Drawing.Printing.PrinterResolutionKind;

namespace Scan.Windows;
/// <summary>
/// Chooses the printer and how it prints: paper selection, paper source, copies, quality and the
/// colour calibration (CLC), which is also made here by printing and scanning the charts. The
/// choices are kept in the printer settings, saved with the system settings, when the user prints.
/// </summary>
public partial class PrinterSettingsDialog : Window
{
  private readonly SharedState state;
  private readonly TransferHandler transfer;

  private PrinterSettingsDialog(SharedState state, TransferHandler transfer)
  {
    this.state = state;
    this.transfer = transfer;

    InitializeComponent();
    HeaderPanel.Title = Properties.Resources.PrinterSettingsDialog_Title;

    PrinterComboBox.ItemsSource = DrawingPrinterSettings.InstalledPrinters.Cast<string>().ToList();
    MediaSelectionComboBox.ItemsSource = Enum.GetValues<MediaSelectionMethod>()
                                             .Select(x => new ValueTextEntry<MediaSelectionMethod> { Value = x, Text = x.Text() })
                                             .ToList();
    Load(state.Settings.Printer);
  }

  /// <summary>
  /// True when the user chose to print; the choices are then stored in the printer settings.
  /// </summary>
  public static bool Show(Window owner, SharedState state, TransferHandler transfer)
  {
    var dialog = new PrinterSettingsDialog(state, transfer)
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

  /// <summary>
  /// A stored printer that is no longer installed gives way to the default printer.
  /// </summary>
  private void Load(PrinterSettings settings)
  {
    var printers = (List<string>)PrinterComboBox.ItemsSource;
    PrinterComboBox.SelectedItem = printers.Contains(settings.Name) ? settings.Name : new DrawingPrinterSettings().PrinterName;
    MediaSelectionComboBox.SelectedValue = settings.MediaSelection;
    PaperSourceComboBox.SelectedItem = settings.PaperSource;
    CopiesTextBox.Text = settings.Copies.ToString(CultureInfo.InvariantCulture);
    QualityComboBox.SelectedItem = settings.Quality;
    ClcCheckBox.IsChecked = settings.CLC;
    UpdateEnabling();
  }

  private void Store(PrinterSettings settings)
  {
    settings.Name = PrinterComboBox.SelectedItem as string ?? "";
    settings.MediaSelection = MediaSelectionComboBox.SelectedValue is MediaSelectionMethod method ? method : MediaSelectionMethod.None;
    settings.PaperSource = PaperSourceComboBox.SelectedItem as string ?? "";
    settings.Copies = SettingsHelper.ClampCopies(SettingsHelper.ParseCopies(CopiesTextBox.Text));
    settings.Quality = QualityComboBox.SelectedItem as string ?? "";
    settings.CLC = ClcCheckBox.IsChecked.GetValueOrDefault(false);
    state.Settings.System.Serialize();
  }

  /// <summary>
  /// Nothing can be printed without a printer, and the paper source only counts when the paper is
  /// selected by source.
  /// </summary>
  private void UpdateEnabling()
  {
    bool hasPrinter = PrinterComboBox.SelectedItem != null;
    PrintButton.IsEnabled = hasPrinter;
    PrintClcLayoutButton.IsEnabled = hasPrinter;
    ScanClcButton.IsEnabled = hasPrinter;
    PrintClcGrayBalanceButton.IsEnabled = hasPrinter;
    PaperSourceComboBox.IsEnabled = MediaSelectionComboBox.SelectedValue is MediaSelectionMethod.Source;
  }

  /// <summary>
  /// Lists the paper sources and qualities of the chosen printer, keeping the chosen ones when the
  /// printer has them too.
  /// </summary>
  private void PrinterComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
  {
    if(PrinterComboBox.SelectedItem is string name)
    {
      var printer = new DrawingPrinterSettings { PrinterName = name };
      var paperSource = PaperSourceComboBox.SelectedItem;
      var quality = QualityComboBox.SelectedItem;

      PaperSourceComboBox.ItemsSource = printer.PaperSources.Cast<PaperSource>().Select(x => x.SourceName).ToList();
      QualityComboBox.ItemsSource = printer.PrinterResolutions.Cast<PrinterResolution>().Select(QualityName).Distinct().ToList();
      PaperSourceComboBox.SelectedItem = paperSource;
      QualityComboBox.SelectedItem = quality;
    }

    UpdateEnabling();
  }

  /// <summary>
  /// The named qualities (High, Medium, Low, Draft) by name, a resolution of the printer's own by
  /// its dots per inch, e.g. "600 x 600 dpi".
  /// </summary>
  private static string QualityName(PrinterResolution resolution)
  {
    return resolution.Kind == PrinterResolutionKind.Custom
             ? $"{resolution.X} x {resolution.Y} dpi"
             : resolution.Kind.ToString();
  }

  private void MediaSelectionComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
  {
    UpdateEnabling();
  }

  private async void PrintClcLayoutButton_Click(object sender, RoutedEventArgs e)
  {
    await RunClcStep(transfer.PrintClcLayoutFile).ConfigureAwait(true);
  }

  private async void ScanClcButton_Click(object sender, RoutedEventArgs e)
  {
    await RunClcStep(transfer.ScanClc).ConfigureAwait(true);
  }

  private async void PrintClcGrayBalanceButton_Click(object sender, RoutedEventArgs e)
  {
    await RunClcStep(transfer.PrintClcGrayBalanceFile).ConfigureAwait(true);
  }

  /// <summary>
  /// The calibration steps work with the printer chosen here, so the choices are stored and given
  /// to the engine first. The dialog is locked while a step runs; a failure is shown to the user.
  /// </summary>
  private async Task RunClcStep(Func<Task<CtxResult>> step)
  {
    Store(state.Settings.Printer);
    IsEnabled = false;
    try
    {
      await state.Printer.Select(state.Settings.Printer).ConfigureAwait(true);
      CtxResult result = await step().ConfigureAwait(true);
      if(!result.IsOK())
      {
        result.HandleError(state.Task, state.GuiContext);
      }
    }
    finally
    {
      IsEnabled = true;
    }
  }

  private void PrintButton_Click(object sender, RoutedEventArgs e)
  {
    Store(state.Settings.Printer);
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
