// Stand-in for SharpSevenZip.StreamWithAttributes of the NuGet package SharpSevenZip: the data of
// one archive entry with its times.
using System;
using System.IO;

namespace SharpSevenZip
{
    public class StreamWithAttributes
    {
        public StreamWithAttributes(Stream stream, DateTime? creationTime, DateTime? lastWriteTime, DateTime? lastAccessTime)
        {
            Stream = stream;
            CreationTime = creationTime;
            LastWriteTime = lastWriteTime;
            LastAccessTime = lastAccessTime;
        }

        public Stream Stream { get; }
        public DateTime? CreationTime { get; }
        public DateTime? LastWriteTime { get; }
        public DateTime? LastAccessTime { get; }
    }
}
