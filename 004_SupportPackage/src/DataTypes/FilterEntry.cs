/*
 * A filter read from XML: FileHelper matches OmitFile as a file-name suffix and OmitDirectory,
 * after expansion, as a full path.
 */
using System;
using System.Xml.Serialization;

namespace SupportPackage.DataTypes
{
    public class FilterEntry
    {
        public string OmitFile { get; set; } = "";
        public string OmitDirectory { get; set; } = "";

        [XmlIgnore]
        public string SanitizedOmitDirectory { get { return Environment.ExpandEnvironmentVariables(OmitDirectory); } }
    }
}
