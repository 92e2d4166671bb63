using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Cascade.Model;
using Cascade.Model.Testplans;

namespace Cascade.Helpers
{
    /// <summary>
    /// File steps of the plan dialogs.
    /// </summary>
    public static class HelperClass
    {
        /// <summary>
        /// Writes a factory plan as a user plan: a copy of the injector with the plan's steps, into
        /// the file given (an export) or else into the user plan folder, named after the injector;
        /// an existing file of that name is replaced. Returns the file written, or null when there
        /// is no plan to copy.
        /// </summary>
        public static async Task<string> FactoryTpCopyAsUserTp(CrManufacturer maker, CrInjector injector, string path = null)
        {
            if (maker == null || injector == null) return null;
            CrInjector copy = injector.Clone();
            CrManufacturerUser user = new CrManufacturerUser { Name = maker.Name, Label = maker.Label };
            await user.OpenTestPlan(copy);
            CrTestPlan plan = copy.Testplan;
            if (plan == null) return null;
            // The copy is named after what its F8 row shows (name, part numbers, code, ISA code,
            // serial, IQ code), so copies of two rows go to two files; a row showing none takes its
            // plan's name.
            string[] shown = { copy.Name, copy.PartNumber, copy.ManufacturerPartNumber, copy.Code, (copy as CrInjectorBosch)?.BarCode, copy.SerialNumber, (copy as CrInjectorBridelix)?.Q_IqCode };
            copy.Name = string.Join(" ", shown.Where(text => !string.IsNullOrWhiteSpace(text)).Select(text => text.Trim()).DefaultIfEmpty(plan.Name));
            copy.Testplan = new CrTestPlanUser
            {
                Name = plan.Name,
                TestPlanType = plan.TestPlanType,
                TestPlanManufacturer = maker.Name,
                InjectorInfo = plan.InjectorInfo,
                InjectorType = plan.InjectorType,
                Steps = plan.Steps
            };
            path = path ?? Path.Combine(CrInjector.GetCrJsonUserFolder(), new FileIOProvider().RemoveInvalidCharsFromFileName(copy.Name, '_') + ".json");
            using (Stream stream = File.Create(path))
                user.Save(stream);
            return path;
        }
    }
}
