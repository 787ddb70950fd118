using System;
using System.Diagnostics;
using System.IO;

namespace CtxLog
{
    /// <summary>
    /// Writes time-stamped lines to one log file per program in the temp folder. Lines above
    /// <see cref="MaxLevel"/> are dropped by WriteLine; AlwaysWriteLine writes them anyway.
    /// </summary>
    public static class Log
    {
        public enum Level
        {
            Error = 1,
            Warning = 2,
            Information = 3,
            Debug = 4,
            Verbose = 5
        }

        private const Level MaxLevel = Level.Debug;
        private static readonly object sync = new object();

        public static string FileName { get; } = Path.Combine(Path.GetTempPath(), Process.GetCurrentProcess().ProcessName + ".log");

        public static void WriteLine(Level level, string message)
        {
            if (level <= MaxLevel)
            {
                AlwaysWriteLine(level, message);
            }
        }

        public static void AlwaysWriteLine(Level level, string message)
        {
            var line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + LevelText(level) + "] " + message + Environment.NewLine;
            lock (sync)
            {
                try
                {
                    File.AppendAllText(FileName, line);
                }
                catch (IOException)
                {
                    // the log must never stop the program
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        public static void LogException(Exception ex)
        {
            WriteLine(Level.Error, ex.GetType().FullName + ": " + ex.Message + Environment.NewLine + ex.StackTrace);
        }

        public static string FormatCallerInfo(string memberName, string sourceFilePath, int sourceLineNumber)
        {
            return memberName + " (" + Path.GetFileName(sourceFilePath) + ":" + sourceLineNumber + ")";
        }

        private static string LevelText(Level level)
        {
            switch (level)
            {
                case Level.Error: return "ERROR";
                case Level.Warning: return "WARN";
                case Level.Information: return "INFO";
                case Level.Debug: return "DEBUG";
                default: return "VERBOSE";
            }
        }
    }
}
