/*
 * Checks that StoredConnectionInfo writes connection paths as plain text but credentials only as
 * DPAPI machine-scope ciphertext, and that Create reads the file back and decrypts into
 * DecryptedUser and DecryptedPassword. A null user stays null through the round trip. Ciphertext
 * that DPAPI cannot unprotect gives a null decrypted value plus an error line in the shared log.
 * Each instance uses its own temp file, which Dispose deletes.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using CtxLog;
using TELSALIA.Logic.IO.FileSystem;
using Xunit;

namespace TELSALIALogicIO.Tests
{
    // Mono makes its machine DPAPI key on the first use; two classes protecting at once may keep different keys.
    [Collection("DPAPI")]
    public class StoredConnectionInfoTests : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), "sci-" + Guid.NewGuid().ToString("N") + ".xml");

        public void Dispose() { File.Delete(file); }

        [Fact]
        public void SaveAndCreateKeepCredentialsEncrypted()
        {
            var stored = new StoredConnectionInfo { Filename = file };
            stored.Permanent.Add(new ConnectionInfo { Path = @"\\nas\scans", DecryptedUser = "scanner", DecryptedPassword = "Pässwort" });
            stored.Permanent.Add(new ConnectionInfo { Path = @"\\nas\open", DecryptedUser = null });
            stored.Save();

            var xml = File.ReadAllText(file);
            Assert.Contains(@"\\nas\scans", xml);
            // Neither the user nor the password may appear as clear text in the saved XML.
            Assert.DoesNotContain("scanner", xml);
            Assert.DoesNotContain("Pässwort", xml);

            var loaded = StoredConnectionInfo.Create(file);
            Assert.Equal(file, loaded.Filename);
            Assert.Equal(2, loaded.Permanent.Count);
            var first = loaded.Permanent[0];
            Assert.Equal("scanner", first.DecryptedUser);
            Assert.Equal("Pässwort", first.DecryptedPassword);
            // User holds the protected bytes. Unprotecting them directly without entropy gives
            // UTF-16 text, which pins down how the value is stored.
            Assert.Equal("scanner", Encoding.Unicode.GetString(ProtectedData.Unprotect(first.User, null, DataProtectionScope.LocalMachine)));
            Assert.Null(loaded.Permanent[1].User);
            Assert.Null(loaded.Permanent[1].DecryptedUser);
        }

        [Fact]
        public void UndecryptableDataGivesNullAndLogs()
        {
            var garbage = Encoding.ASCII.GetBytes("not protected by DPAPI at all");
            // The expected log text is the message DPAPI itself throws for these bytes.
            var expected = Assert.ThrowsAny<CryptographicException>(() => ProtectedData.Unprotect(garbage, null, DataProtectionScope.LocalMachine)).Message;
            // Hand-written XML that puts the unprotected bytes, base64-encoded, in the User
            // element.
            File.WriteAllText(file, "<?xml version=\"1.0\"?><StoredConnectionInfo><Permanent><ConnectionInfo><Path>p</Path>" +
                "<User>" + Convert.ToBase64String(garbage) + "</User></ConnectionInfo></Permanent></StoredConnectionInfo>");
            // Remembers the log's length, so only lines written by Create are searched; 0 when
            // there is no log yet.
            var logLength = File.Exists(Log.FileName) ? new FileInfo(Log.FileName).Length : 0;

            var info = StoredConnectionInfo.Create(file).Permanent[0];

            Assert.Equal("p", info.Path);
            Assert.Null(info.DecryptedUser);
            using (var log = File.OpenRead(Log.FileName))
            {
                log.Seek(logLength, SeekOrigin.Begin);
                Assert.Contains("[ERROR] " + expected, new StreamReader(log).ReadToEnd());
            }
        }
    }
}
