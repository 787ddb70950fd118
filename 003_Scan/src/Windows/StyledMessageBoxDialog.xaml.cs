/*
 * Shows a message box with custom styling. The constructor decides which of the four buttons (Yes,
 * No, OK, Cancel) stay visible for the given MessageBoxButton set, and marks one button as default
 * and one as cancel. Each button click stores a MessageBoxResult in Result and closes the window.
 * Closing from the header gives the result that the cancelling choice of that set would give.
 * Result stays MessageBoxResult.None until a button or the header close sets it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using CtxLog;

using Scan.ExtensionMethods;
using Scan.Helpers;

namespace Scan.Windows
{
	public partial class StyledMessageBoxDialog : Window
	{
		/// <summary>
		/// Kept so HeaderPanel_CloseClick can pick the result that matches the button set shown.
		/// </summary>
		private readonly MessageBoxButton button;

		public StyledMessageBoxDialog(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, MessageBoxOptions options)
		{
			InitializeComponent();
			MessageTextBlock.Text = messageBoxText;
			HeaderPanel.Title    = caption;
			this.button  = button;

			// IsCancel lets Escape click that button; YesNo has no Cancel button, so No takes that
			// role.
			switch (button)
			{
				case MessageBoxButton.OK:
					SetDefaultButton(OKButton);
					CancelButton.IsCancel = true;

					CancelButton.Visibility = Visibility.Hidden;
					YesButton.Visibility    = Visibility.Hidden;
					NoButton.Visibility     = Visibility.Hidden;
					break;
				case MessageBoxButton.OKCancel:
					SetDefaultButton(OKButton);
					CancelButton.IsCancel = true;

					YesButton.Visibility = Visibility.Hidden;
					NoButton.Visibility  = Visibility.Hidden;
					break;
				case MessageBoxButton.YesNoCancel:
					SetDefaultButton(YesButton);
					CancelButton.IsCancel = true;

					OKButton.Visibility = Visibility.Hidden;
					break;
				case MessageBoxButton.YesNo:
					SetDefaultButton(YesButton);
					NoButton.IsCancel = true;

					OKButton.Visibility     = Visibility.Hidden;
					CancelButton.Visibility = Visibility.Hidden;
					break;
				default:
					CtxLog.Log.WriteLine(Log.Level.Error, $"Unknown buttons: {button}");
					// After logging, unknown values fall back to the OK-only layout.
					goto case MessageBoxButton.OK;
			}
		}

		#region Properties

		public MessageBoxResult Result
		{
			get;
			private set;
		}

		#endregion

		#region Event handling

		/// <summary>
		/// Lets a caller move the default away from the one the constructor chose; None leaves the
		/// current default as it is.
		/// </summary>
		public void SetDefaultButton(MessageBoxResult button)
		{
			switch (button)
			{
				case MessageBoxResult.OK:
					SetDefaultButton(OKButton);
					break;
				case MessageBoxResult.Cancel:
					SetDefaultButton(CancelButton);
					break;
				case MessageBoxResult.Yes:
					SetDefaultButton(YesButton);
					break;
				case MessageBoxResult.No:
					SetDefaultButton(NoButton);
					break;
				case MessageBoxResult.None:
					break;
				default:
					CtxLog.Log.WriteLine(Log.Level.Error, $"Unknown buttons: {button}");
					break;
			}
		}

		private void SetDefaultButton(Button defaultButton)
		{
			// All four buttons are reset first, so exactly one ends up IsDefault with the primary
			// style, whatever was set before.
			foreach (var realButton in new [] { YesButton, NoButton, OKButton, CancelButton })
			{
				realButton.IsDefault = false;
				realButton.Style     = ResourceHelper.SecondaryTextButtonStyle;
			}

			defaultButton.IsDefault = true;
			defaultButton.Style     = ResourceHelper.PrimaryTextButtonStyle;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			Owner.Center(this);
		}

		private void TitlePanel_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.ChangedButton == MouseButton.Left)
			{
				// DragMove is only valid while the left mouse button is down, hence the check.
				DragMove();
			}
		}

		private void OKButton_Click(object sender, RoutedEventArgs e)
		{
			Result = MessageBoxResult.OK;
			Close();
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			Result = MessageBoxResult.Cancel;
			Close();
		}

		private void NoButton_Click(object sender, RoutedEventArgs e)
		{
			Result = MessageBoxResult.No;
			Close();
		}

		private void YesButton_Click(object sender, RoutedEventArgs e)
		{
			Result = MessageBoxResult.Yes;
			Close();
		}

		private void HeaderPanel_CloseClick(object sender, RoutedEventArgs e)
		{
			// Example: with YesNo the header close gives No, the same as pressing that layout's
			// cancel button; with OK it gives OK, since OK is the only choice.
			switch (button)
			{
				case MessageBoxButton.OK:
					Result = MessageBoxResult.OK;
					break;
				case MessageBoxButton.OKCancel:
				case MessageBoxButton.YesNoCancel:
					Result = MessageBoxResult.Cancel;
					break;
				case MessageBoxButton.YesNo:
					Result = MessageBoxResult.No;
					break;
				default:
					Log.WriteLine(Log.Level.Error, $"Unknown buttons: {button}");
					Result = MessageBoxResult.Cancel;
					break;
			}
			
			Close();
		}
		#endregion
	}
}
