using System.Windows;

using Scan.DataTypes;
using Scan.Settings;

namespace Scan;

/// <summary>
/// The start: reads the switches, loads the system settings and shows the main window, which
/// runs the start-up dialogs once it is loaded.
/// </summary>
public partial class App : Application
{
	protected override void OnStartup(StartupEventArgs e)
	{
		base.OnStartup(e);

		MainWindow = new MainWindow(ParseArguments(e.Args), SystemSettings.Deserialize());
		MainWindow.Show();
	}

	/// <summary>
	/// Switches start with '-' or '/' and are matched in any case: RD, Alpha and DemoMode. Any
	/// other argument is ignored.
	/// </summary>
	private static CommandLineArguments ParseArguments(string[] args)
	{
		var arguments = new CommandLineArguments();
		foreach (string arg in args) {
			if (arg.Length < 2 || (arg[0] != '-' && arg[0] != '/')) {
				continue;
			}
			switch (arg.Substring(1).ToLowerInvariant()) {
			case "rd":
				arguments.RD = true;
				break;
			case "alpha":
				arguments.Alpha = true;
				break;
			case "demomode":
				arguments.DemoMode = true;
				break;
			}
		}
		return arguments;
	}
}
