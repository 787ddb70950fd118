/*
 * A single file to collect, read from XML; the Sanitized property expands environment variables in
 * InputFile on every read and is not serialized.
 */
using System;
using System.Xml.Serialization;

namespace SupportPackage.DataTypes
{
    public class FileEntry
    {
        public string InputFile { get; set; } = "";
        public string OutputDirectory { get; set; } = "";

        [XmlIgnore]
        public string SanitizedInputFile { get { return Environment.ExpandEnvironmentVariables(InputFile); } }        
    }
}
