/*
 * Checks the static FileUtility helpers against a real folder tree under a temp root that the
 * constructor creates and Dispose deletes recursively. P maps a relative path into that root, and
 * Touch writes a small text file there, creating parent folders as needed. Most helpers report
 * success as a bool and must answer false rather than throw for empty, null or missing paths. The
 * tests check that contract together with the effect on disk.
 */
using System;
using System.IO;
using System.Linq;
using TELSALIA.Logic.IO.FileSystem;
using Xunit;

namespace TELSALIALogicIO.Tests
{
    public class FileUtilityTests : IDisposable
    {
        /// <summary>
        /// The GUID keeps test instances from sharing a root.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "fu-" + Guid.NewGuid().ToString("N"));

        public FileUtilityTests() { Directory.CreateDirectory(root); }

        public void Dispose() { Directory.Delete(root, true); }

        private string P(string relative) { return Path.Combine(root, relative); }

        /// <summary>
        /// The text defaults to one character, so files are never empty; the full path is returned.
        /// </summary>
        private string Touch(string relative, string text = "x")
        {
            var path = P(relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void CreateCleanAndRemoveFolders()
        {
            var folder = P("a");
            Assert.True(FileUtility.CreateFolder(folder));
            // Creating a folder that already exists returns false, and so does an empty path.
            Assert.False(FileUtility.CreateFolder(folder));
            Assert.False(FileUtility.CreateFolder(""));

            Touch("a/sub/f.txt");
            // Without the recursive flag a folder that is not empty is left on disk, and the call
            // returns false.
            Assert.False(FileUtility.RemoveFolder(folder, false));
            Assert.True(Directory.Exists(folder));
            // Empties the folder, subfolders included, but keeps the folder itself.
            FileUtility.CleanFolder(folder);
            Assert.True(Directory.Exists(folder));
            Assert.Empty(Directory.EnumerateFileSystemEntries(folder));

            Touch("a/f.txt");
            Assert.True(FileUtility.RemoveFolder(folder, true));
            Assert.False(Directory.Exists(folder));
            // A folder that is already gone, or a null path, gives false rather than an exception.
            Assert.False(FileUtility.RemoveFolder(folder, true));
            Assert.False(FileUtility.RemoveFolder(null, true));
        }

        [Fact]
        public void DeleteRecycleAndMoveFiles()
        {
            var file = Touch("del.txt");
            Assert.True(FileUtility.DeleteFile(file));
            Assert.False(File.Exists(file));
            // Deleting a file that no longer exists returns false, and so does an empty path.
            Assert.False(FileUtility.DeleteFile(file));
            Assert.False(FileUtility.DeleteFile(""));

            var recycled = Touch("rec.txt");
            // The recycled file must leave its folder; a second call on the missing file returns
            // false.
            Assert.True(FileUtility.RecycleFile(recycled));
            Assert.False(File.Exists(recycled));
            Assert.False(FileUtility.RecycleFile(recycled));

            // A missing folder must not make DeleteFiles throw.
            FileUtility.DeleteFiles(P("missing"), "*.tmp");
            Touch("keep.txt");
            Touch("drop.tmp");
            // Only names that match the pattern are deleted. keep.txt ends up as the only file
            // because del.txt and rec.txt were already removed above.
            FileUtility.DeleteFiles(root, "*.tmp");
            Assert.Equal(new[] { "keep.txt" }, Directory.GetFiles(root).Select(Path.GetFileName));

            var source = Touch("src.txt", "new");
            var target = Touch("dst.txt", "old");
            // Without the overwrite flag an existing target blocks the move and the source stays.
            // With the flag the target takes the source's content, so "old" becomes "new".
            Assert.False(FileUtility.MoveFile(source, target, false));
            Assert.True(File.Exists(source));
            Assert.True(FileUtility.MoveFile(source, target, true));
            Assert.False(File.Exists(source));
            Assert.Equal("new", File.ReadAllText(target));
        }

        [Fact]
        public void DeleteOldFilesKeepsFilesWrittenAtOrAfterCutoff()
        {
            // Local kind, because File.SetLastWriteTime takes local time.
            var cutoff = new DateTime(2020, 1, 1, 12, 0, 0, DateTimeKind.Local);
            var old = Touch("old.log");
            var exact = Touch("exact.log");
            var fresh = Touch("fresh.log");
            var nested = Touch("sub/old.log");
            // old is one second before the cutoff, exact equals it, fresh is one day after, and
            // nested is one day before but sits in a subfolder.
            File.SetLastWriteTime(old, cutoff.AddSeconds(-1));
            File.SetLastWriteTime(exact, cutoff);
            File.SetLastWriteTime(fresh, cutoff.AddDays(1));
            File.SetLastWriteTime(nested, cutoff.AddDays(-1));

            // TopDirectoryOnly removes only old.log: a write time equal to the cutoff counts as
            // fresh, and the subfolder is not searched.
            Assert.True(FileUtility.DeleteOldFiles(root, cutoff, SearchOption.TopDirectoryOnly));
            Assert.False(File.Exists(old));
            Assert.True(File.Exists(exact) && File.Exists(fresh) && File.Exists(nested));
            // AllDirectories reaches sub/old.log.
            Assert.True(FileUtility.DeleteOldFiles(root, cutoff, SearchOption.AllDirectories));
            Assert.False(File.Exists(nested));
            // A missing root returns false.
            Assert.False(FileUtility.DeleteOldFiles(P("missing"), cutoff, SearchOption.AllDirectories));
        }

        [Fact]
        public void RemoveEmptyFoldersCollapsesChainsButKeepsRootAndFiles()
        {
            // a/b/c is a chain of empty folders that must go entirely. d/e is empty too, but d
            // holds a file, so only e goes.
            Directory.CreateDirectory(P("a/b/c"));
            Directory.CreateDirectory(P("d/e"));
            Touch("d/f.txt");

            Assert.True(FileUtility.RemoveEmptyFolders(root));
            // The root itself survives even though it ends up holding nothing but d.
            Assert.Equal(new[] { P("d") }, Directory.GetDirectories(root));
            Assert.Equal(new[] { P("d/f.txt") }, Directory.GetFileSystemEntries(P("d")));
        }

        [Fact]
        public void MoveCopyAndMoveOrCopyFolders()
        {
            Touch("src/sub/a.txt", "a");
            Touch("src/b.txt", "b");
            // The target already holds a stale b.txt and an unrelated file, which exposes both the
            // overwrite and the merge behaviour.
            Touch("dst/b.txt", "stale");
            Touch("dst/other.txt");

            // The copy overwrites matching files, brings in subfolders, keeps the target's other
            // files and leaves the source in place.
            Assert.True(FileUtility.CopyFolder(P("src"), P("dst")));
            Assert.Equal("a", File.ReadAllText(P("dst/sub/a.txt")));
            Assert.Equal("b", File.ReadAllText(P("dst/b.txt")));
            Assert.True(File.Exists(P("dst/other.txt")) && File.Exists(P("src/b.txt")));

            // The target exists, so the move fails and the copy fallback leaves the source.
            Touch("src/c.txt", "c");
            Assert.True(FileUtility.MoveOrCopyFolder(P("src"), P("dst")));
            Assert.Equal("c", File.ReadAllText(P("dst/c.txt")));
            Assert.True(Directory.Exists(P("src")));

            // With a new target the move succeeds, so the source folder is gone.
            Assert.True(FileUtility.MoveOrCopyFolder(P("src"), P("moved")));
            Assert.False(Directory.Exists(P("src")));
            // MoveFolder carries subfolders along.
            Assert.True(FileUtility.MoveFolder(P("moved"), P("again")));
            Assert.Equal("a", File.ReadAllText(P("again/sub/a.txt")));
        }

        [Fact]
        public void MoveAndCopyRejectEmptyOrMissingSourcesAndAcceptIdenticalPaths()
        {
            var dir = Directory.CreateDirectory(P("d")).FullName;
            var file = Touch("f.txt");
            // Each case pairs an operation with a source that exists for it, so the same checks
            // run over folder and file moves and copies.
            var cases = new (Func<string, string, bool> op, string existing)[]
            {
                (FileUtility.MoveFolder, dir),
                (FileUtility.CopyFolder, dir),
                ((s, t) => FileUtility.MoveFile(s, t, true), file),
                ((s, t) => FileUtility.CopyFile(s, t, true), file),
            };
            foreach (var c in cases)
            {
                // An empty source, a null target or a missing source gives false. The same path as
                // source and target gives true without touching anything, and no t is ever
                // created.
                Assert.False(c.op("", P("t")));
                Assert.False(c.op(c.existing, null));
                Assert.False(c.op(P("missing"), P("t")));
                Assert.True(c.op(c.existing, c.existing));
                Assert.False(Directory.Exists(P("t")) || File.Exists(P("t")));
            }
            // The identical-path calls left every source in place.
            Assert.True(Directory.Exists(dir) && File.Exists(file));
        }

        [Fact]
        public void DriveQueriesNeedADriveLetterOrUncPath()
        {
            // Mono on Linux knows no drive letters and no kernel32, so every branch ends in 0/false.
            foreach (var path in new[] { "", "/tmp", @"\\server\share", @"C:\" })
            {
                Assert.Equal(0, FileUtility.FreeSpace(path));
            }
            foreach (var path in new[] { "", "/media/cdrom", @"D:\" })
            {
                Assert.False(FileUtility.IsCdDvdDrive(path));
            }
        }

        /// <summary>
        /// A colon is accepted only right after a leading drive letter, and spaces are allowed. A
        /// colon at the start or later in the name, an embedded NUL, or null makes the name
        /// illegal.
        /// </summary>
        [Theory]
        [InlineData(@"C:\scans\page 1.tif", true)]
        [InlineData("page.tif", true)]
        [InlineData(":page.tif", false)]
        [InlineData("page:1.tif", false)]
        [InlineData(@"C:\scans:1.tif", false)]
        [InlineData("page\0.tif", false)]
        [InlineData(null, false)]
        public void IsLegalFileName(string name, bool legal)
        {
            Assert.Equal(legal, FileUtility.IsLegalFileName(name));
        }

        [Fact]
        public void DirectoryExistsAndReadWriteAccess()
        {
            Assert.True(FileUtility.DirectoryExists(root, 5000));
            Assert.False(FileUtility.DirectoryExists(P("missing"), 5000));

            // The access check must leave nothing behind in the folder it probes, and a missing
            // folder has no access.
            Assert.True(FileUtility.DirectoryHasReadWriteAccess(root));
            Assert.Empty(Directory.EnumerateFileSystemEntries(root));
            Assert.False(FileUtility.DirectoryHasReadWriteAccess(P("missing")));
        }
    }
}
