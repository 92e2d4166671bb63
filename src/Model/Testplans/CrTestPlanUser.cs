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
            // A user plan's steps are the ones stored with it in its file.
            return Steps ?? new List<CrTestPlanStep>();
        }
        #endregion
    }
}
