using System.IO;
using Cascade.Model;

namespace Cascade.ViewModel
{
    /// <summary>
    /// The client database file (workspace) the report set-up works on.
    /// </summary>
    public class WorkspaceSelectionViewModel
    {
        private static string workspaceFilePath;

        /// <summary>
        /// The chosen file; until one is chosen, Clients.db in the client database folder of
        /// SoftwareConfiguration.
        /// </summary>
        public static string WorkspaceFilePath
        {
            get { return workspaceFilePath ?? Path.Combine(SoftwareConfiguration.ClientDatabaseFolderDefaultPath, "Clients.db"); }
            set { workspaceFilePath = value; }
        }
    }
}
