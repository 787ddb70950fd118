/*
 * A directory to collect, read from XML; the Sanitized property expands environment variables in
 * InputDirectory on every read and is not serialized.
 */
using System;
using System.Xml.Serialization;

namespace SupportPackage.DataTypes
{
    public class DirectoryEntry
    {
        public string InputDirectory { get; set; } = "";
        public string OutputDirectory { get; set; } = "";

        [XmlIgnore]
        public string SanitizedInputDirectory { get { return Environment.ExpandEnvironmentVariables(InputDirectory); } }
    }
}
