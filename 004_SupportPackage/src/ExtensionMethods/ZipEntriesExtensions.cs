using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SupportPackage.DataTypes;

namespace SupportPackage.ExtensionMethods
{
    public static class ZipEntriesExtensions
    {
        /// <summary>
        /// Stores the text as UTF-8 with the current UTC time for all three timestamps.
        /// </summary>
        public static void AddEntry(this ZipEntries zip, string zipPath, string content)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(content);
            var stream = new MemoryStream(bytes);
            var now = DateTime.UtcNow;
            // The indexer replaces any entry already at that path, ignoring case.
            zip.Dictionary[zipPath] = new SharpSevenZip.StreamWithAttributes(stream, now, now, now);
        }

        /// <summary>
        /// The stream stays open until CreatePackage disposes it; a file that replaces another at the
        /// same archive path closes the earlier one. FileShare.ReadWrite lets files that other
        /// processes hold open, such as logs, be read.
        /// </summary>
        public static void AddFile(this ZipEntries zip, string sourcePath, string zipPath)
        {
            var stream = new FileStream(sourcePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
            if (zip.Dictionary.TryGetValue(zipPath, out var replaced))
                replaced.Stream.Dispose();
            zip.Dictionary[zipPath] = new SharpSevenZip.StreamWithAttributes(stream, 
                System.IO.File.GetCreationTimeUtc(sourcePath), 
                System.IO.File.GetLastWriteTimeUtc (sourcePath),
                System.IO.File.GetLastAccessTimeUtc (sourcePath));
        }
    }
}
