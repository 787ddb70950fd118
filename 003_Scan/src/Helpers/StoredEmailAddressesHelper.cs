using System.Collections.Generic;
using System.IO;

namespace Scan.Helpers
{
    /// <summary>
    /// The stored e-mail addresses, kept as an XML list in the settings folder; the same format is
    /// used to export and import addresses.
    /// </summary>
    public static class StoredEmailAddressesHelper
    {
        /// <summary>
        /// No stored file yet means no addresses.
        /// </summary>
        public static List<string> Deserialize()
        {
            var file = PathHelper.StoredEmailAddressesFile();
            return File.Exists(file) ? Deserialize(file) : new List<string>();
        }

        /// <summary>
        /// Throws when the file cannot be read as an address list.
        /// </summary>
        public static List<string> Deserialize(string file)
        {
            return SerializationHelper.Deserialize<List<string>>(file);
        }

        public static void Serialize(List<string> addresses)
        {
            Serialize(PathHelper.StoredEmailAddressesFile(), addresses);
        }

        public static void Serialize(string file, List<string> addresses)
        {
            SerializationHelper.Serialize(file, addresses);
        }
    }
}
