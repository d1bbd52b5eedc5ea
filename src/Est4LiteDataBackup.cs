/*
 * Windows Installer custom actions that carry project data across an upgrade and remove old
 * install folders. DataBackup copies the projects folder tree into a hidden folder under roaming
 * AppData and copies the management file beside it. DataFromApp later copies that tree into the
 * restore folder, copies the management file back, and deletes both temporary copies. The actions
 * share only the paths in GlobalProperties, so DataBackup must run before DataFromApp, with its
 * copies still present. RemoveOldFolder deletes the help and WebView2 folders and logs errors
 * instead of failing.
 */
using Microsoft.Deployment.WindowsInstaller;
using System;
using System.IO;

namespace Est4LiteDataBackupOnUpGrade
{
    public class Est4LiteDataBackup
    {
        /// <summary>
        /// Exceptions from the file calls in this action are not caught here.
        /// </summary>
        [CustomAction]
        public static ActionResult DataBackup(Session session)
        {
            session.Log("Project Data Backup Started.");
            // Stays Success when there is no projects folder, since only the backup call can
            // change it and BackupProjectFiles returns Success whenever it returns.
            var result = ActionResult.Success;
            DirectoryInfo DataFolderEst4lite = new DirectoryInfo(GlobalProperties.Est4LiteProjectsFolder);
            if (DataFolderEst4lite.Exists)
            {
                session.Log("Est4Lite (2.0.0.0) Folder Exists in User system");
                if (Directory.Exists(GlobalProperties.Est4LiteTempAppDataFolder))
                {
                    session.Log("Temp Folder Kiddeest4TempFolder at AppData - Roaming -Kiddeest4TempFolder Exists");
                    // A stale temporary copy is removed first because CopyAll only adds and
                    // overwrites files, so leftovers from an earlier run would otherwise mix into
                    // the backup.
                    Directory.Delete(GlobalProperties.Est4LiteTempAppDataFolder, true);
                    session.Log("Temp Folder Kiddeest4TempFolder at AppData - Roaming -Kiddeest4TempFolder is Deleted");
                }

                // GetFiles with no search option looks only at the top level, so a file such as
                // "Plan_Internal.xml" directly in the folder is deleted from the live folder and
                // left out of the backup, while the same name in a subfolder is still copied.
                string[] filesToDelete = Directory.GetFiles(GlobalProperties.Est4LiteProjectsFolder, "*_Internal*.*");

                foreach (string file in filesToDelete)
                {
                    File.Delete(file);
                }

                result = BackupProjectFiles(GlobalProperties.Est4LiteProjectsFolder, GlobalProperties.Est4LiteTempAppDataFolder);
                session.Log("Project Data including Templates and  Management Backup done and placed at AppData Folder - Roaming -Kiddeest4TempFolder.");
            }

            if (File.Exists(GlobalProperties.Est4LiteMgmtFile))
            {
                session.Log("Management file Exists in User system");

                // The File.Copy below has no overwrite flag and throws if the destination exists,
                // so an older temporary copy is deleted first.
                if (File.Exists(GlobalProperties.Est4LiteTempAppDataMgmtFile))
                {
                    session.Log("Temp file Est4LiteTempAppDataMgmtFile at AppData - Roaming -Est4LiteTempAppDataMgmtFile Exists");
                    File.Delete(GlobalProperties.Est4LiteTempAppDataMgmtFile);
                    session.Log("Temp file Est4LiteTempAppDataMgmtFile at AppData - Roaming -Est4LiteTempAppDataMgmtFile is Deleted");
                }

                File.Copy(GlobalProperties.Est4LiteMgmtFile, GlobalProperties.Est4LiteTempAppDataMgmtFile);
                session.Log("Project Management Backup done and placed at AppData Folder - Roaming -Est4LiteTempAppDataMgmtFile.");
            }

            session.Log("Project Data Backup Process is Ended");
            return result;
        }
        /// <summary>
        /// The result is always Success, and the restore call ignores it.
        /// </summary>
        private static ActionResult BackupProjectFiles(string sourceDirectory, string targetDirectory)
        {
            DirectoryInfo diSource = new DirectoryInfo(sourceDirectory);
            DirectoryInfo diTarget = new DirectoryInfo(targetDirectory);

            CopyAll(diSource, diTarget);

            return ActionResult.Success;
        }

        /// <summary>
        /// Copies depth first: the files of the current folder, then each subfolder by recursion.
        /// Files already in the target that the source lacks are kept.
        /// </summary>
        public static void CopyAll(DirectoryInfo source, DirectoryInfo target)
        {
            Directory.CreateDirectory(target.FullName);

            DirectoryInfo directory = new DirectoryInfo(target.FullName);

            // The trailing separator limits the prefix test to the backup folder and folders
            // inside it: "...tempprojectdataX\" does not start with "...tempprojectdata\", and the
            // backup root matches because both sides get the separator.
            string backupFolder = Path.GetFullPath(GlobalProperties.Est4LiteTempAppDataFolder) + Path.DirectorySeparatorChar;
            if (directory.Exists && (directory.FullName + Path.DirectorySeparatorChar).StartsWith(backupFolder, StringComparison.OrdinalIgnoreCase))
            {
                // Hides the backup folder and every subfolder of it; folders restored elsewhere
                // stay visible.
                directory.Attributes |= FileAttributes.Hidden;
            }

            // Copy each file into the new directory.
            foreach (FileInfo fi in source.GetFiles())
            {
                Console.WriteLine(@"Copying {0}\{1}", target.FullName, fi.Name);
                // Overwrite is on, so a target file of the same name is replaced.
                fi.CopyTo(Path.Combine(target.FullName, fi.Name), true);
            }

            // Copy each subdirectory using recursion.
            foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
            {
                DirectoryInfo nextTargetSubDir =
                    target.CreateSubdirectory(diSourceSubDir.Name);
                CopyAll(diSourceSubDir, nextTargetSubDir);
            }
        }

        /// <summary>
        /// Each restore step runs only if DataBackup left its copy, and the action returns Success
        /// in every case that returns.
        /// </summary>
        [CustomAction]
        public static ActionResult DataFromApp(Session session)
        {
            session.Log("Project Restore Started.");
            if (new DirectoryInfo(GlobalProperties.Est4LiteTempAppDataFolder).Exists)
            {
                BackupProjectFiles(GlobalProperties.Est4LiteTempAppDataFolder, GlobalProperties.Est4LiteFolderRestore);
                session.Log("Projects have been copied successfully from Selronexest4tempfolder to Projects Data Folder");

                // Deleted only after the copy returns, so a copy that throws leaves the backup in
                // place.
                Directory.Delete(GlobalProperties.Est4LiteTempAppDataFolder, true);
                session.Log("Kiddeest4tempFolder is successfully deleted");
            }
            if (File.Exists(GlobalProperties.Est4LiteTempAppDataMgmtFile))
            {
                session.Log("Management file Exists in User system");

                // No overwrite flag here, so File.Copy throws if the management file already
                // exists at the destination.
                File.Copy(GlobalProperties.Est4LiteTempAppDataMgmtFile, GlobalProperties.Est4LiteMgmtFile);
                session.Log("Project Management data have been copied successfully from appdata folder to Data Folder");
            }

            if (File.Exists(GlobalProperties.Est4LiteTempAppDataMgmtFile))
            {
                session.Log("Temp file Est4LiteTempAppDataMgmtFile at AppData - Roaming -Est4LiteTempAppDataMgmtFile Exists");
                File.Delete(GlobalProperties.Est4LiteTempAppDataMgmtFile);
                session.Log("Temp file Est4LiteTempAppDataMgmtFile at AppData - Roaming -Est4LiteTempAppDataMgmtFile is Deleted");
            }
            session.Log("Project Restore ended.");
            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult RemoveOldFolder(Session session)
        {
            session.Log("executing RemoveOldFolder function.");
            // Both handlers only log, so the action returns Success even when a folder could not
            // be deleted.
            try
            {
                if (Directory.Exists(GlobalProperties.HelpFolder))
                {
                    session.Log("HelpFolder Exists");
                    Directory.Delete(GlobalProperties.HelpFolder, true);
                    session.Log("HelpFolder is Deleted");
                }
                if (Directory.Exists(GlobalProperties.WebViewFolder))
                {
                    session.Log("WebViewFolder Exists");
                    Directory.Delete(GlobalProperties.WebViewFolder, true);
                    session.Log("WebViewFolder is Deleted");
                }
            }
            catch (UnauthorizedAccessException)
            {
                session.Log("Access denied! Run as Administrator.");
            }
            catch (Exception ex)
            {
                session.Log("Error: " + ex.Message);
            }
            return ActionResult.Success;
        }
    }
}
