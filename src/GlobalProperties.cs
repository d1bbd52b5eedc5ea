/*
 * Holds the install and backup paths as static fields, computed once from the Program Files and
 * roaming AppData folders. The backup and restore actions both read them, which is how the two
 * sides agree on locations.
 */
using System;
using System.IO;

namespace Est4LiteDataBackupOnUpGrade
{
	public static class GlobalProperties
	{
		static string _currentBuildVersion = "2.00.00";
		static string _futureBuildVersion = "2.00.00";
		/// <summary>
		/// Static initializers run in declaration order, so the version fields and ProgramFiles
		/// must come before the paths built from them, or those paths would start from null.
		/// </summary>
		public static string ProgramFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
		public static string Est4LiteProjectsFolder = ProgramFiles + @"\Kidde\Evolve (" + _currentBuildVersion + @")\Data\Projects";
		public static string Est4LiteMgmtFile = ProgramFiles + @"\Kidde\Evolve (" + _currentBuildVersion + @")\Data\mgm";
		/// <summary>
		/// Built from the future version. With both versions set to "2.00.00" it equals
		/// Est4LiteProjectsFolder, so the restore copies back into the same folder.
		/// </summary>
		public static string Est4LiteFolderRestore = ProgramFiles + @"\Kidde\Evolve (" + _futureBuildVersion + @")\Data\Projects";
		public static string Est4LiteTempAppDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Kiddeest4litetempprojectdata");
		public static string Est4LiteTempAppDataMgmtFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PrirevioManagement");
		public static string HelpFolder = ProgramFiles + @"\Kidde\Evolve (" + _currentBuildVersion + @")\Help";
		public static string WebViewFolder = ProgramFiles + @"\Kidde\Evolve (" + _currentBuildVersion + @")\KiddeCU.exe.WebView2";
	}
}
