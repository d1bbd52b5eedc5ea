/*
 * Exercises the three custom actions of Est4LiteDataBackup against a throwaway folder tree in the
 * system temp directory. xUnit builds a new instance for each test, so the constructor points
 * every GlobalProperties path into a fresh tree. Each test then seeds files with Write, calls one
 * action with a bare Session and checks which files remain. Dispose removes the whole tree
 * afterwards.
 */
using Est4LiteDataBackupOnUpGrade;
using Microsoft.Deployment.WindowsInstaller;
using System;
using System.IO;
using Xunit;

namespace Est4LiteDataBackupOnUpGrade.Tests
{
    /// <summary>
    /// GlobalProperties is shared static state, so every test lives in this one class and points
    /// its fields at a fresh temporary folder.
    /// </summary>
    public class Est4LiteDataBackupTests : IDisposable
    {
        /// <summary>
        /// A random name gives each test instance its own root, so files left by one test cannot
        /// leak into another.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public Est4LiteDataBackupTests()
        {
            GlobalProperties.Est4LiteProjectsFolder = Path.Combine(_root, "Projects");
            GlobalProperties.Est4LiteMgmtFile = Path.Combine(_root, "mgm");
            GlobalProperties.Est4LiteFolderRestore = Path.Combine(_root, "Restore");
            GlobalProperties.Est4LiteTempAppDataFolder = Path.Combine(_root, "AppData", "backup");
            GlobalProperties.Est4LiteTempAppDataMgmtFile = Path.Combine(_root, "AppData", "mgmcopy");
            GlobalProperties.HelpFolder = Path.Combine(_root, "Help");
            GlobalProperties.WebViewFolder = Path.Combine(_root, "WebView2");
            // Only the AppData parent is created. Projects, Restore, Help and WebView2 stay absent
            // until a test writes into them, and the empty-source test relies on that.
            Directory.CreateDirectory(Path.Combine(_root, "AppData"));
        }

        public void Dispose()
        {
            // The delete is recursive because every test leaves nested folders. The root always
            // exists here, since the constructor created AppData beneath it.
            Directory.Delete(_root, true);
        }

        private static void Write(string path, string text)
        {
            // Creates every missing parent folder first, for example Projects and Projects/sub for
            // b.prj, so a test can seed deep paths in one call.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        [Fact]
        public void DataBackup_ReplacesEarlierBackupAndDropsInternalFiles()
        {
            string projects = GlobalProperties.Est4LiteProjectsFolder;
            string backup = GlobalProperties.Est4LiteTempAppDataFolder;
            Write(Path.Combine(projects, "a.prj"), "a");
            Write(Path.Combine(projects, "sub", "b.prj"), "b");
            // The asserts below expect a file whose name ends in _Internal.dat to be removed from
            // the projects folder as well as kept out of the backup.
            Write(Path.Combine(projects, "x_Internal.dat"), "x");
            Write(GlobalProperties.Est4LiteMgmtFile, "new");
            // Seeds an earlier backup with stale content, so the asserts can show it is replaced
            // rather than merged.
            Write(Path.Combine(backup, "stale.prj"), "old");
            Write(GlobalProperties.Est4LiteTempAppDataMgmtFile, "old");

            Assert.Equal(ActionResult.Success, Est4LiteDataBackup.DataBackup(new Session()));

            Assert.Equal("a", File.ReadAllText(Path.Combine(backup, "a.prj")));
            Assert.Equal("b", File.ReadAllText(Path.Combine(backup, "sub", "b.prj")));
            Assert.False(File.Exists(Path.Combine(backup, "stale.prj")));
            Assert.False(File.Exists(Path.Combine(backup, "x_Internal.dat")));
            Assert.False(File.Exists(Path.Combine(projects, "x_Internal.dat")));
            Assert.Equal("new", File.ReadAllText(GlobalProperties.Est4LiteTempAppDataMgmtFile));
        }

        [Fact]
        public void DataBackup_WithNothingToBackUp_MakesNoBackup()
        {
            // Nothing is seeded, so neither the projects folder nor the management file exists,
            // yet the action must still return Success.
            Assert.Equal(ActionResult.Success, Est4LiteDataBackup.DataBackup(new Session()));

            Assert.False(Directory.Exists(GlobalProperties.Est4LiteTempAppDataFolder));
            Assert.False(File.Exists(GlobalProperties.Est4LiteTempAppDataMgmtFile));
        }

        [Fact]
        public void DataFromApp_RestoresBackupAndRemovesIt()
        {
            string backup = GlobalProperties.Est4LiteTempAppDataFolder;
            string restore = GlobalProperties.Est4LiteFolderRestore;
            Write(Path.Combine(backup, "a.prj"), "a");
            Write(Path.Combine(backup, "sub", "b.prj"), "b");
            Write(GlobalProperties.Est4LiteTempAppDataMgmtFile, "mgm");

            // The restored tree must mirror the backup under Restore, and the management copy must
            // land at the original path.
            Assert.Equal(ActionResult.Success, Est4LiteDataBackup.DataFromApp(new Session()));

            Assert.Equal("a", File.ReadAllText(Path.Combine(restore, "a.prj")));
            Assert.Equal("b", File.ReadAllText(Path.Combine(restore, "sub", "b.prj")));
            Assert.Equal("mgm", File.ReadAllText(GlobalProperties.Est4LiteMgmtFile));
            Assert.False(Directory.Exists(backup));
            Assert.False(File.Exists(GlobalProperties.Est4LiteTempAppDataMgmtFile));
        }

        [Fact]
        public void RemoveOldFolder_DeletesHelpAndWebViewFolders()
        {
            Write(Path.Combine(GlobalProperties.HelpFolder, "index.html"), "help");
            Write(Path.Combine(GlobalProperties.WebViewFolder, "EBWebView", "cache"), "cache");
            // This sibling folder must survive, which shows the deletion touches only the Help and
            // WebView2 folders.
            Write(Path.Combine(_root, "Data", "keep.prj"), "keep");

            Assert.Equal(ActionResult.Success, Est4LiteDataBackup.RemoveOldFolder(new Session()));

            Assert.False(Directory.Exists(GlobalProperties.HelpFolder));
            Assert.False(Directory.Exists(GlobalProperties.WebViewFolder));
            Assert.True(File.Exists(Path.Combine(_root, "Data", "keep.prj")));
        }
    }
}
