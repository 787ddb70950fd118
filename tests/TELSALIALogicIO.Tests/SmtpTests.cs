/*
 * Exercises SMTP.Send and SMTP.SendAsync against a local Python SMTP server. Each test instance
 * starts the server on a free loopback port and stops it in Dispose. The server stores every
 * received mail as a file in a folder owned by the instance; Received loads these files in name
 * order as MimeKit messages, whose X-RcptTo and X-Auth headers carry the envelope recipients and
 * the login. Setup builds a minimal valid configuration, and each test varies only the part it
 * checks. The DPAPI collection keeps these tests from running at the same time as the other class
 * that protects data.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MimeKit;
using TELSALIA.Logic.IO.Email;
using TELSALIA.Logic.OS;
using Xunit;

namespace TELSALIALogicIO.Tests
{
    /// <summary>
    /// Sends to Debian's aiosmtpd, started by smtp_server.py on 127.0.0.1 for each test.
    /// </summary>
    [Collection("DPAPI")]
    public class SmtpTests : IDisposable
    {
        private readonly string mails = Path.Combine(Path.GetTempPath(), "smtp-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Chosen once per instance by FreePort and handed to the server script.
        /// </summary>
        private readonly int port = FreePort();
        private readonly Process server;

        public SmtpTests()
        {
            Directory.CreateDirectory(mails);
            var script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "smtp_server.py");
            // The arguments are the script, the port and the mail folder, with both paths quoted.
            server = Process.Start(new ProcessStartInfo("/usr/bin/python3", "\"" + script + "\" " + port + " \"" + mails + "\"")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
            });
            // Blocks on the script's first stdout line, which must read ready, before any test
            // sends.
            Assert.Equal("ready", server.StandardOutput.ReadLine());
        }

        public void Dispose()
        {
            // Stdin is closed first, then the wait for the server's exit is capped at ten seconds
            // before the mail folder is deleted.
            server.StandardInput.Close();
            server.WaitForExit(10000);
            Directory.Delete(mails, true);
        }

        /// <summary>
        /// Binding to port 0 lets the OS pick an unused loopback port, which is read back and then
        /// released.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var free = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return free;
        }

        private MimeMessage[] Received()
        {
            // Ordering by file name gives a stable order when several mails arrive.
            return Directory.GetFiles(mails).OrderBy(x => x).Select(x => MimeMessage.Load(x)).ToArray();
        }

        private SMTP.Setup Setup(int toPort)
        {
            // One recipient, a plain subject and body, and no login.
            return new SMTP.Setup { Host = "127.0.0.1", Port = toPort, FromAddress = "scan@example.com", To = new List<string> { "desk@example.com" }, Subject = "s", Body = "b" };
        }

        [Fact]
        public void SendDeliversAddressesAttachmentAndUtf8Texts()
        {
            var attachment = Path.Combine(Path.GetTempPath(), "scan-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(attachment, "page 1");
            var setup = Setup(port);
            setup.FromName = "Scan Station";
            // The second To entry holds two addresses separated by a comma. They are split apart,
            // giving three To mailboxes in total.
            setup.To = new List<string> { "a@example.com", "b@example.com, c@example.com" };
            setup.Cc = new List<string> { "cc@example.com" };
            setup.Bcc = new List<string> { "bcc@example.com" };
            setup.Attachments = new List<string> { attachment };
            setup.Subject = "Grüße – Scan №1";
            setup.Body = "Schöne Grüße ✓";

            Assert.True(SMTP.Send(setup));
            // The attachment is deleted right after sending, so the checks below can only read the
            // mail's own copy.
            File.Delete(attachment);

            var mime = Assert.Single(Received());
            // The envelope lists To, then Cc, then Bcc, while the Bcc header itself is left out of
            // the message.
            Assert.Equal("a@example.com, b@example.com, c@example.com, cc@example.com, bcc@example.com", mime.Headers["X-RcptTo"]);
            var from = (MailboxAddress)mime.From.Single();
            Assert.Equal("Scan Station", from.Name);
            Assert.Equal("scan@example.com", from.Address);
            Assert.Equal(3, mime.To.Count);
            Assert.Equal("cc@example.com", mime.Cc.Mailboxes.Single().Address);
            Assert.Empty(mime.Bcc);
            Assert.Equal(setup.Subject, mime.Subject);
            // A byte order mark and line breaks around the decoded text are ignored.
            Assert.Equal(setup.Body, mime.TextBody.Trim('\uFEFF', '\r', '\n'));
            var part = (MimePart)mime.Attachments.Single();
            Assert.Equal(Path.GetFileName(attachment), part.FileName);
            var content = new MemoryStream();
            part.Content.DecodeTo(content);
            Assert.Equal("page 1", Encoding.UTF8.GetString(content.ToArray()));
        }

        [Fact]
        public async Task SendAsyncLogsInWithDecryptedPasswordOnlyWhenUserAndPasswordAreSet()
        {
            // The password is stored DPAPI-protected with machine scope, and SendAsync has to
            // decrypt it before logging in.
            var encrypted = SimpleEncryption.EncryptText("Pässwort", DataProtectionScope.LocalMachine);
            // Three cases: user and password both set, empty user, empty password.
            foreach (var (user, password) in new[] { ("scanner", encrypted), ("", encrypted), ("scanner", "") })
            {
                var setup = Setup(port);
                setup.User = user;
                setup.Password = password;
                var result = await SMTP.SendAsync(setup);
                Assert.True(result.Success, result.Message);
                Assert.Equal("", result.Message);
            }

            // Only the first send logged in, with user:decrypted password; the two others have an
            // empty X-Auth.
            Assert.Equal(new[] { "scanner:Pässwort", "", "" }, Received().Select(x => x.Headers["X-Auth"]));
        }

        [Fact]
        public async Task InvalidFromOrUnreachableServerFailsWithMessage()
        {
            var badFrom = Setup(port);
            badFrom.FromAddress = "not an address";
            // The expected text is whatever MailAddress throws for the same input, so the check
            // does not depend on the exact wording.
            var expected = Assert.Throws<FormatException>(() => new System.Net.Mail.MailAddress(badFrom.FromAddress)).Message;
            Assert.False(SMTP.Send(badFrom));
            var result = await SMTP.SendAsync(badFrom);
            Assert.False(result.Success);
            Assert.Equal(expected, result.Message);

            // A port taken fresh with no listener behind it makes the connection attempt get
            // refused.
            var unreachable = Setup(FreePort());
            Assert.False(SMTP.Send(unreachable));
            result = await SMTP.SendAsync(unreachable);
            Assert.False(result.Success);
            // The socket's own reason, not the outer "could not be sent" wrapper.
            Assert.Contains("refused", result.Message);
            // Neither failure delivered anything to the server.
            Assert.Empty(Received());
        }

        [Fact]
        public async Task CancellingSendAsyncStopsTheSend()
        {
            // A listener that holds back its greeting until the token is cancelled.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var cancellation = new CancellationTokenSource();
            // The send starts before the accept, so the client connects while the test holds back
            // the greeting.
            var send = SMTP.SendAsync(Setup(((IPEndPoint)listener.LocalEndpoint).Port), cancellation.Token);
            using (var client = await listener.AcceptTcpClientAsync())
            {
                cancellation.Cancel();
                var greeting = Encoding.ASCII.GetBytes("220 test\r\n");
                await client.GetStream().WriteAsync(greeting, 0, greeting.Length);

                // Mono's SmtpClient ends a cancelled send quietly (Success stays true) before its next
                // reply, so only the wire shows that it stopped.
                Assert.Same(send, await Task.WhenAny(send, Task.Delay(10000)));
                // ReadToEndAsync waits until the client closes the connection. Nothing it sent may
                // contain MAIL FROM, the command that would follow the greeting.
                Assert.DoesNotContain("MAIL FROM", await new StreamReader(client.GetStream()).ReadToEndAsync());
            }
            // The listener is stopped only after the accepted client has been disposed.
            listener.Stop();
        }
    }
}
