using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Scan.Helpers
{
    /// <summary>
    /// XML serialization of the settings and options types; the serializer works on the public
    /// fields and read-write properties.
    /// </summary>
    public static class SerializationHelper
    {
        public static string Serialize<T>(T data, bool indented)
        {
            using var textWriter = new StringWriter();
            using (var writer = XmlWriter.Create(textWriter, new XmlWriterSettings { Indent = indented }))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, data);
            }

            return textWriter.ToString();
        }

        /// <summary>
        /// Writes the data indented to the file, replacing it.
        /// </summary>
        public static void Serialize<T>(string file, T data)
        {
            using var writer = XmlWriter.Create(file, new XmlWriterSettings { Indent = true });
            new XmlSerializer(typeof(T)).Serialize(writer, data);
        }

        /// <summary>
        /// Throws when the file is missing or does not hold a T.
        /// </summary>
        public static T Deserialize<T>(string file)
        {
            using var reader = XmlReader.Create(file);
            return (T)new XmlSerializer(typeof(T)).Deserialize(reader)!;
        }
    }
}
