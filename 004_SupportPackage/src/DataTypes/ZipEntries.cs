/*
 * Archive contents keyed by their path inside the archive; keys compare case-insensitively, so
 * paths that differ only in case collide.
 */
using System;
using System.Collections.Generic;
using SharpSevenZip;

namespace SupportPackage.DataTypes
{
    public class ZipEntries
    {        
        public Dictionary<string, StreamWithAttributes> Dictionary { get; } = new Dictionary<string, StreamWithAttributes>(StringComparer.OrdinalIgnoreCase);
    }
}
