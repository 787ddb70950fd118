using System.Security.Cryptography;
using Scan.Helpers;
using TELSALIA.Logic.IO.Email;
using TELSALIA.Logic.OS;

namespace Scan.Settings;

/// <summary>
/// The mail server and the message to send. The password is kept encrypted for the machine, the
/// form SMTP.Setup takes it in.
/// </summary>
public class SmtpSettings
{
    public string Host { get; set; } = "";
    public int Port { get; set; } = SettingsHelper.SmtpPortDefault;
    public bool UseSsl { get; set; } = SettingsHelper.SmtpUseSslDefault;
    public string User { get; set; } = "";
    /// <summary>
    /// Encrypted; use SetPassword and GetPassword for the plain text.
    /// </summary>
    public string Password { get; set; } = "";
    public string FromAddress { get; set; } = "";
    public string To { get; set; } = "";
    public string Subject { get; set; } = "";
    public string Body { get; set; } = "";

    /// <summary>
    /// An empty password stays empty, which sends without logging in.
    /// </summary>
    public void SetPassword(string password)
    {
        Password = string.IsNullOrEmpty(password) ? "" : SimpleEncryption.EncryptText(password, DataProtectionScope.LocalMachine);
    }

    public string GetPassword()
    {
        return string.IsNullOrEmpty(Password) ? "" : SimpleEncryption.DecryptText(Password, DataProtectionScope.LocalMachine);
    }

    /// <summary>
    /// The send setup without attachments.
    /// </summary>
    public SMTP.Setup ToSetup()
    {
        return new SMTP.Setup
        {
            Host = Host,
            Port = Port,
            User = User,
            Password = Password,
            SSL = UseSsl,
            FromAddress = FromAddress,
            To = new List<string> { To },
            Subject = Subject,
            Body = Body,
        };
    }
}
