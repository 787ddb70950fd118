using System;
using System.Security.Cryptography;
using System.Text;

namespace TELSALIA.Logic.OS
{
    /// <summary>
    /// Protects short texts such as passwords with DPAPI; the protected bytes are kept as Base64.
    /// </summary>
    public static class SimpleEncryption
    {
        public static string EncryptText(string text, DataProtectionScope scope)
        {
            var data = ProtectedData.Protect(Encoding.UTF8.GetBytes(text), null, scope);
            return Convert.ToBase64String(data);
        }

        public static string DecryptText(string text, DataProtectionScope scope)
        {
            var data = ProtectedData.Unprotect(Convert.FromBase64String(text), null, scope);
            return Encoding.UTF8.GetString(data);
        }
    }
}
