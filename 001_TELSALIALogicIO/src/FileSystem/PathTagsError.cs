/*
 * Error codes for path tags, covering auto-count placement and limits, and empty or unknown tags.
 */
namespace TELSALIA.Logic.IO.FileSystem
{
    public enum PathTagsError
    {
        MultipleAutoCount,
        AutoCountInDirectory,
        EmptyTag,
        UnknownTag,
        AutoCountLimitReached,
        NoAutoCount
    }
}
