/*
 * Holds a list of connection entries whose user name and password are kept as Windows
 * DPAPI-protected bytes, and loads and saves that list as XML. Only the encrypted byte arrays are
 * serialized, while the plain-text properties encrypt on set and decrypt on get. The file name is
 * remembered by Create so that a later Save writes back to the same file.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using CtxLog;

namespace TELSALIA.Logic.IO.FileSystem
{
    public class ConnectionInfo
    {
        public string Path;
        public byte[] User;
        public byte[] Password;
        [XmlIgnore]
        public string DecryptedUser { get { return Decrypt(User); } set { User = Encrypt(value); } }
        [XmlIgnore]
        public string DecryptedPassword { get { return Decrypt(Password); } set { Password = Encrypt(value); } }

        private static byte[] Encrypt(string value)
        {
            // The text is encoded as UTF-16 before protection; LocalMachine scope lets any account
            // on the same machine unprotect it, but not another machine.
            return value == null ? null : ProtectedData.Protect(new UnicodeEncoding().GetBytes(value), null, DataProtectionScope.LocalMachine);
        }

        private static string Decrypt(byte[] value)
        {
            if (value == null)
            {
                return null;
            }
            try
            {
                // Returns null both for a null input and when unprotecting fails, for example for
                // data protected on a different machine.
                return new UnicodeEncoding().GetString(ProtectedData.Unprotect(value, null, DataProtectionScope.LocalMachine));
            }
            catch (CryptographicException e)
            {
                Log.WriteLine(Log.Level.Error, e.Message);
                return null;
            }
        }
    }

    public class StoredConnectionInfo
    {
        /// <summary>
        /// The parameterless constructor is required by XmlSerializer; Permanent starts as an empty
        /// list.
        /// </summary>
        public StoredConnectionInfo()
        {
            Permanent = new List<ConnectionInfo>();
            Filename = null;
        }

        public List<ConnectionInfo> Permanent { get; set; }

        [XmlIgnore]
        public string Filename { get; set; }

        /// <summary>
        /// Filename is excluded from XML, so it is set after deserializing for Save to find the
        /// file again.
        /// </summary>
        public static StoredConnectionInfo Create(string filename)
        {
            using (XmlReader reader = XmlReader.Create(filename))
            {
                var serializer = new XmlSerializer(typeof(StoredConnectionInfo));
                var profile = serializer.Deserialize(reader) as StoredConnectionInfo;
                profile.Filename = filename;
                return profile;
            }
        }

        /// <summary>
        /// Needs Filename to be set, as Create does; an instance built with the constructor has a
        /// null Filename.
        /// </summary>
        public void Save()
        {
            var settings = new XmlWriterSettings { Indent = true };
            using (XmlWriter writer = XmlWriter.Create(Filename, settings))
            {
                var serializer = new XmlSerializer(typeof(StoredConnectionInfo));
                serializer.Serialize(writer, this);
            }
        }
    }
}
