using System.IO;
using CtxLog;
using Xunit;

namespace TELSALIALogicIO.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void LogWrites()
        {
            Log.WriteLine(Log.Level.Error, "smoke");
            Assert.Contains("smoke", File.ReadAllText(Log.FileName));
        }
    }
}
