using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// User implementation of the class <see cref="CrTestPlan"/>.
    /// </summary>
    public class CrTestPlanUser : CrTestPlan
    {
        #region Public methods
        /// <summary>
        /// Returns all <see cref="CrTestPlanStep"/>s a test plan consists of.
        /// </summary>
        /// <returns>
        /// All <see cref="CrTestPlanStep"/>s.
        /// </returns>
        public async override Task<List<CrTestPlanStep>> GetTestPlanSteps()
        {
            // The method is async but awaits nothing, so the loader runs synchronously on the
            // caller's thread and its exceptions surface through the returned task.
            return PlanStepLoader.LoadSteps(this);
        }
        #endregion
    }
}
