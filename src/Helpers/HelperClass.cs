using System.IO;
using System.Threading.Tasks;
using Cascade.Model;

namespace Cascade.Helpers
{
    /// <summary>
    /// File steps of the plan dialogs.
    /// </summary>
    public static class HelperClass
    {
        /// <summary>
        /// Copies a factory plan file into the user plan folder, where it can be edited as a user
        /// plan; an existing user copy of the same name is replaced.
        /// </summary>
        public static Task FactoryTpCopyAsUserTp(string path)
        {
            return Task.Run(() =>
            {
                if (string.IsNullOrEmpty(path) || !File.Exists(path)) return;
                File.Copy(path, Path.Combine(SoftwareConfiguration.UserTestPlanFolderDefaultPath, Path.GetFileName(path)), true);
            });
        }
    }
}
