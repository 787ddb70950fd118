using System;
using System.Diagnostics;
using System.Threading.Tasks;
using CtxLog;

namespace Scan.Helpers
{
    public static class ProcessHelper
    {
        /// <summary>
        /// Runs the program and waits for it to end; true only when it ends with exit code 0. A
        /// program that cannot be started is logged and gives false. Elevation goes through the
        /// shell's "runas" verb, which asks the user.
        /// </summary>
        public static async Task<bool> Run(string fileName, string arguments, ProcessWindowStyle windowStyle, bool newWindow,
            bool elevated)
        {
            Log.WriteLine(Log.Level.Debug, $"fileName: {fileName}, arguments: {arguments}, windowStyle: {windowStyle}");
            var startInfo = new ProcessStartInfo(fileName, arguments)
            {
                WindowStyle = windowStyle,
                CreateNoWindow = !newWindow,
                UseShellExecute = elevated,
                Verb = elevated ? "runas" : ""
            };

            try
            {
                using var process = Process.Start(startInfo);
                if (process == null)
                    return false;

                await process.WaitForExitAsync().ConfigureAwait(true);
                Log.WriteLine(Log.Level.Debug, $"exitCode: {process.ExitCode}");
                return process.ExitCode == 0;
            }
            catch (Exception e)
            {
                Log.WriteLine(Log.Level.Error, $"Unable to run: {fileName}");
                Log.LogException(e);
                return false;
            }
        }
    }
}
