// Stand-in for the enums of the NuGet package SharpSevenZip that SupportPackage uses.

namespace SharpSevenZip
{
    public enum OutArchiveFormat
    {
        SevenZip
    }

    /// <summary>
    /// SupportPackage casts the setup file's int to this enum, so the values are fixed.
    /// </summary>
    public enum CompressionLevel
    {
        None = 0,
        Fast = 1,
        Low = 2,
        Normal = 3,
        High = 4,
        Ultra = 5
    }

    /// <summary>
    /// Applies to zip archives only; a 7z archive is always encrypted with AES-256.
    /// </summary>
    public enum ZipEncryptionMethod
    {
        Aes256
    }
}
