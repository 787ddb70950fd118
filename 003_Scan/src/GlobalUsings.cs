// Namespaces that the files use without a using of their own. System.Windows and System.Drawing
// are not among them: both declare Size (and more), so the files that need one of them say so.
global using Ctx.Errors;
global using CtxLog;
global using Scan.DataTypes;
global using Scan.DataTypes.CustomEventArgs;
global using Scan.DataTypes.Enums;
global using Scan.ExtensionMethods;
global using Scan.Settings;
global using Scan.State;
global using TELSALIA.Logic.TaskWrapper.Scanner;
// The type name CalibrateLoader.ApiMode (TorriroScanDataModelExtensions) names the enum in the
// namespace Scan.PInvoke.CalibrateLoader.
global using CalibrateLoader = Scan.PInvoke.CalibrateLoader;
