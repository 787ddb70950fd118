/*
 * Shows product, driver and scanner version details, with buttons that open the support package
 * and raw scan diagnostics dialogs as children of this window. Show is the only way to create it,
 * and it sets Owner, which Window_Loaded uses for centering.
 */
using System;
using System.Windows;

using CtxRegistryInfo;

using Scan.ExtensionMethods;
using Scan.Helpers;
using Scan.Settings;
using Scan.State;

namespace Scan.Windows
{
	public partial class SupportDialog : Window
	{
		private readonly SharedState     state;
		private readonly TransferHandler transferHandler;

		private SupportDialog(SharedState state, TransferHandler transferHandler)
		{
			this.state           = state;
			this.transferHandler = transferHandler;
			InitializeComponent();
		}

		public static bool Show(Window owner, SharedState sharedState, TransferHandler transferHandler)
		{
			var dialog = new SupportDialog(sharedState, transferHandler)
			{
				Owner = owner
			};
			// A null DialogResult, as from a close that never sets it, becomes false.
			return dialog.ShowDialogWithDisabledMainWindow().GetValueOrDefault(false);
		}

		#region Event handling

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			SoftwareTextBlock.Text   = $"{InstallSettings.Product}{Environment.NewLine}{InstallSettings.Version} (build {InstallSettings.Build})";
			DriverTextBlock.Text     = $"{CtxRegistryInfoModule.WideSystem.Version} (build {CtxRegistryInfoModule.WideSystem.InstallBuild})";
			ScannerTextBlock.Text    = $"{state.Scanner.CurrentScannerName}{Environment.NewLine}{state.Scanner.FirmwareRelease} (build {state.Scanner.FirmwareVersion})";

			Owner.Center(this);
		}

		private void ExportButton_Click(object sender, RoutedEventArgs e)
		{
			// The settings' RD.Enabled value is passed on as the isRD flag for the export.
			SupportPackageDialog.Show(this, state, state.Settings.RD.Enabled);
		}

		private void ExportRawScanButton_Click(object sender, RoutedEventArgs e)
		{
			DiagnosticsPackageDialog.Show(this, state, transferHandler);
		}

		private void HeaderPanel_CloseClick(object sender, RoutedEventArgs e)
		{
			// Setting DialogResult to false makes Show return false.
			DialogResult = false;
			Close();
		}
		#endregion
	}
}
