/*
 * Outcome codes for file system operations, from success through access, timeout and
 * missing-directory failures.
 */
namespace TELSALIA.Logic.IO.FileSystem
{
    public enum FileSystemErrorType
    {
        OK,
        Exception,
        InvalidOperation,
        AccessDenied,
        TimeoutSelected,
        TimeoutInfinite,
        DirectoryNotFound
    }
}
