/*
 * Sends one email over SMTP built from a single Setup value, either blocking through Send, which
 * returns a bool, or awaitable through SendAsync, which returns a Result carrying the error text.
 * Both paths create a fresh SmtpClient and MailMessage, fill them through SetupClient and
 * SetupMessage, send, and dispose both when the using blocks end. Exceptions raised inside the try
 * are caught and logged, and reported as a false outcome rather than rethrown.
 */
using System;

using System.Net;
using System.Net.Mail;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Text;

using System.Security.Cryptography;

using TELSALIA.Logic.OS;

namespace TELSALIA.Logic.IO.Email
{
    public static class SMTP
    {
        #region STRUCTs
        /// <summary>
        /// Password must hold the encrypted text that SimpleEncryption.DecryptText accepts, not the
        /// plain password, because SetupClient decrypts it before use.
        /// </summary>
        public struct Setup
        {
            public string Host;
            public int Port;
            public string User;
            public string Password;
            public bool SSL;
            public string FromAddress;
            public string FromName;
            /// <summary>
            /// A null To, Cc or Bcc list is skipped; each entry is handed to
            /// MailAddressCollection.Add, which also accepts several comma-separated addresses in
            /// one string and throws on a malformed one.
            /// </summary>
            public List<string> To;
            public List<string> Cc;
            public List<string> Bcc;
            public string Subject;
            public string Body;
            /// <summary>
            /// Each entry is a file path opened by the Attachment constructor, so a missing or
            /// locked file makes the whole send fail.
            /// </summary>
            public List<string> Attachments;
        }

        /// <summary>
        /// Message is an empty string on success and the logged error text on failure.
        /// </summary>
        public struct Result
        {
            public bool Success { get; set; }
            public string Message { get; set; }
        }
        #endregion STRUCTs

        #region PUBLIC METHODS

        public static bool Send(Setup setup)
        {
            try
            {
                using (SmtpClient client = new SmtpClient())
                {
                    SetupClient(client, setup);

                    using (MailMessage message = new MailMessage())
                    {
                        SetupMessage(message, setup);

                        client.Send(message);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                CtxLog.Log.LogException(ex);

                // The inner exception's text is preferred when present, so the log line and
                // SendAsync's Message carry the nested cause rather than only the outer wrapper's
                // text.
                string msg = (ex.InnerException != null) ? ex.InnerException.Message : ex.Message;

                CtxLog.Log.WriteLine(CtxLog.Log.Level.Error, msg);

                return false;
            }
        }

        public static async Task<Result> SendAsync(Setup setup, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                using (SmtpClient client = new SmtpClient())
                {
                    SetupClient(client, setup);

                    using (MailMessage message = new MailMessage())
                    {
                        SetupMessage(message, setup);

                        // Cancelling the token aborts the in-flight send through SendAsyncCancel;
                        // the registration is disposed before the client, so a later cancellation
                        // cannot reach a disposed client.
                        using (CancellationTokenRegistration cancelRegistration = cancellationToken.Register(() => { client.SendAsyncCancel(); }))
                        {    
                            // ConfigureAwait(true) resumes on the captured context, and a
                            // cancelled or failed send surfaces here as an exception handled by
                            // the catch below.
                            await client.SendMailAsync(message).ConfigureAwait(true);
                        }
                    }
                }

                return new Result() { Success = true, Message = "" };
            }
            catch (Exception ex)
            {
                CtxLog.Log.LogException(ex);

                string msg = (ex.InnerException != null) ? ex.InnerException.Message : ex.Message;

                CtxLog.Log.WriteLine(CtxLog.Log.Level.Error, msg);

                return new Result() { Success = false, Message = msg };
            } 
        }
        #endregion PUBLIC METHODS

        #region PRIVATE METHODS

        static private void SetupClient(SmtpClient client, Setup setup)
        {
                client.Host = setup.Host; //domain name of the host
                client.Port = setup.Port;

                // Turning off default credentials keeps the process's Windows logon from being
                // sent, so only the explicit credentials below, or none, are used.
                client.UseDefaultCredentials = false;

                // Both user and password must be non-empty to authenticate; if either is missing
                // the client connects without credentials.
                if (String.IsNullOrEmpty(setup.User) || String.IsNullOrEmpty(setup.Password))
                {
                    client.Credentials = null;
                }
                else
                {
                    // The stored password is decrypted with the machine-wide data protection scope
                    // just before it is placed in the credential.
                    client.Credentials = new NetworkCredential(setup.User, SimpleEncryption.DecryptText(setup.Password, DataProtectionScope.LocalMachine));
                }

                client.EnableSsl = setup.SSL;
        }
    
        static private void SetupMessage(MailMessage message, Setup setup)
        {
                // FromAddress is required: MailAddress throws on a null, empty or badly formed
                // address, and that exception ends up in the caller's catch.
                message.From = (String.IsNullOrEmpty(setup.FromName)) ? new MailAddress(setup.FromAddress) : new MailAddress(setup.FromAddress, setup.FromName);

                //To
                if (setup.To != null)
                {
                    foreach(var to in setup.To)
                    {
                        message.To.Add(to);
                    }
                }

                //CC
				if (setup.Cc != null)
				{
					foreach (var cc in setup.Cc)
					{
						message.CC.Add(cc);
					}
				}

                //BCC
				if (setup.Bcc != null)
				{
					foreach (var bcc in setup.Bcc)
					{
						message.Bcc.Add(bcc);
					}
				}

                //Attachments
                if (setup.Attachments != null)
                {
					foreach (var attachment in setup.Attachments)
					{
						message.Attachments.Add(new Attachment(attachment));
					}
				}
				
                //Message Setup
                message.Subject = setup.Subject;
                // Subject and body are both sent as UTF-8 so non-ASCII text survives.
                message.SubjectEncoding = Encoding.UTF8;
                message.Body = setup.Body;
                message.BodyEncoding = Encoding.UTF8;
        }
        #endregion PRIVATE METHODS
    }
}
