using System.Threading.Tasks;
using Cascade.Model;
using Cascade.Model.Testplans;

namespace Cascade.ViewModel
{
    /// <summary>
    /// Plan steps of the user plan dialog that need more than the plan file.
    /// </summary>
    public static class TestPlanManager
    {
        /// <summary>
        /// Asks for the Bridelix code file of an opened Bridelix plan and imports its verify
        /// codes into the plan's measure steps (TestPlanImporter). A cancelled dialog imports
        /// nothing.
        /// </summary>
        public static async Task ImportBridelixCodesAsync(IDialogHandler owner, CrInjectorBridelix injector)
        {
            if (injector == null) return;
            OpenFileDialogViewModel dialog = new OpenFileDialogViewModel();
            dialog.Title = "Import Bridelix codes";
            dialog.Filter = "Bridelix code files (*.xml)|*.xml";
            dialog.InitialDirectory = SoftwareConfiguration.UserBridelixTargetsFolderDefaultPath;
            owner.ShowDialog(dialog);
            if (dialog.DialogResult != true) return;
            await Task.Run(() => new TestPlanImporter().ImportTestPlan(dialog.FileName, injector));
        }
    }
}
