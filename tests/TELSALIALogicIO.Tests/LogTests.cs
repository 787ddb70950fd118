/*
 * Checks that Log.WriteLine drops a Verbose entry at the level used here, while AlwaysWriteLine
 * writes it anyway, and that each line carries an upper-case level tag. A fresh GUID marker keeps
 * matches away from text that earlier runs left in the shared log file.
 */
using System;
using System.IO;
using CtxLog;
using Xunit;

namespace TELSALIALogicIO.Tests
{
    public class LogTests
    {
        [Fact]
        public void WriteLineDropsVerboseWhichAlwaysWriteLineKeeps()
        {
            var marker = Guid.NewGuid().ToString("N");
            Log.WriteLine(Log.Level.Verbose, "dropped " + marker);
            Log.AlwaysWriteLine(Log.Level.Verbose, "kept " + marker);
            Log.WriteLine(Log.Level.Error, "error " + marker);

            var text = File.ReadAllText(Log.FileName);
            Assert.DoesNotContain("dropped " + marker, text);
            Assert.Contains("[VERBOSE] kept " + marker, text);
            Assert.Contains("[ERROR] error " + marker, text);
        }
    }
}
