/*
 * Describes what to collect and where to write it, and is read from and written to XML. It holds
 * the output archive path, the directories, files and registry keys to gather, the filters that
 * leave entries out, and a compression level. Create deserializes a whole document from a path,
 * and Save writes this instance back with indentation.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace SupportPackage.DataTypes
{
    public class PackageInfo
    {
        public static PackageInfo Create(string inputFileName)
        {
            using (XmlReader reader = XmlReader.Create(inputFileName))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(SupportPackage.DataTypes.PackageInfo));
                return serializer.Deserialize(reader) as SupportPackage.DataTypes.PackageInfo;
            }
        }

        public void Save(string outputFileName)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;

            using (XmlWriter writer = XmlWriter.Create(outputFileName, settings))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(PackageInfo));
                serializer.Serialize(writer, this);
            }
        }

        public string ZipFile { get; set; } = "";

        public List<DirectoryEntry> DirectoryEntries { get; set; } = new List<DirectoryEntry>();
        public List<FileEntry> FileEntries { get; set; } = new List<FileEntry>();
        public List<RegistryKeyEntry> RegistryKeyEntries { get; set; } = new List<RegistryKeyEntry>();
        public List<FilterEntry> Filters { get; set; } = new List<FilterEntry>();

        /// <summary>
        /// Compress passes this to SharpSevenZip through a plain enum cast, and no range check is
        /// made here.
        /// </summary>
        public int CompressionLevel { get; set; } = 3;
    }
}
