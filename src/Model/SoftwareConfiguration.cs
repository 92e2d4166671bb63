/*
 * Builds the default folder paths from the per-user local application data folder, the
 * machine-wide common application data folder and the folder of the executing assembly, and
 * creates the per-user folders that do not exist yet through the file IO provider. FileIOProvider
 * must be assigned before Initialize runs. After that, the static path properties hold the
 * results, and only this class can set them. It also defines an exception with a fixed message for
 * code paths that should not be reached.
 */
using Cascade.Model;
using System;
using System.Windows;

namespace Cascade.Model
{
    public class ShouldNeverReachHereException : Exception
    {
        public ShouldNeverReachHereException()
            : base("This piece of code should be never reached. If you did reach this notify the software developer!") { }
    }

	public class SoftwareConfiguration
	{
		public static string UserResultsFolderDefaultPath { get; private set; }
		public static string UserTestPlanFolderDefaultPath { get; private set; }
		public static string UserBridelixTargetsFolderDefaultPath { get; private set; }
		public static string FactoryBridelixTargetsFolderDefaultPath { get; private set; }
		public static string ClientDatabaseFolderDefaultPath { get; private set; }
		public static string FactoryTestPlanFolderDefaultPath { get; private set; }
		public static string InfDriversFolderDefaultPath { get; private set; }

		/// <summary>
		/// All existence checks and folder creation in Initialize go through this provider, so it
		/// decides what those calls do.
		/// </summary>
		public static IFileIOProvider FileIOProvider { get; set; }


		public static void Initialize()
		{
			// Checked before any path is assigned, so a missing provider leaves every path
			// property unchanged.
			if (FileIOProvider == null)
				throw new InvalidOperationException("The file IO provider has to be set before the software configuration is initialized.");

			// Per-user folders sit under the local application data folder, while factory folders
			// sit under the shared common application data folder.
			string UserFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Ixdalin\Cascade");
			string SystemFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Ixdalin\Cascade");
			string ApplicationFolder = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "UNREADABLE_1");

			ClientDatabaseFolderDefaultPath = System.IO.Path.Combine(UserFolder, @"Database\Client");
			if (!FileIOProvider.FolderExists(ClientDatabaseFolderDefaultPath))
			{
				FileIOProvider.CreateFolder(ClientDatabaseFolderDefaultPath);
			}

			// The factory folders are only computed here and are never checked or created, unlike
			// the per-user ones.
			FactoryTestPlanFolderDefaultPath = System.IO.Path.Combine(SystemFolder, @"Testplans (read only)");

			UserTestPlanFolderDefaultPath = System.IO.Path.Combine(UserFolder, @"Testplans");
			if (!FileIOProvider.FolderExists(UserTestPlanFolderDefaultPath))
			{
				FileIOProvider.CreateFolder(UserTestPlanFolderDefaultPath);
			}

			UserResultsFolderDefaultPath = System.IO.Path.Combine(UserFolder, @"Results");
			if (!FileIOProvider.FolderExists(UserResultsFolderDefaultPath))
			{
				FileIOProvider.CreateFolder(UserResultsFolderDefaultPath);
			}

			FactoryBridelixTargetsFolderDefaultPath = System.IO.Path.Combine(SystemFolder, @"Targets (read only)");

			UserBridelixTargetsFolderDefaultPath = System.IO.Path.Combine(UserFolder, @"Targets");
			if (!FileIOProvider.FolderExists(UserBridelixTargetsFolderDefaultPath))
			{
				FileIOProvider.CreateFolder(UserBridelixTargetsFolderDefaultPath);
			}

			// This path is relative to the assembly's folder and is not checked or created.
			InfDriversFolderDefaultPath = System.IO.Path.Combine(ApplicationFolder, "UNREADABLE_2");
		}
	}
}
