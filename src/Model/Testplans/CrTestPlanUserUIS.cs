using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// We need the UIS as well as the "normal" user object,
    /// because we have included the implementations as lambdas passed to base methods,
    /// thus, we cannot cast them. Instead, we override the base methods here.
    /// </summary>
    public class CrTestPlanUserUIS : CrTestPlanUser
    {
        public CrTestPlanUserUIS()
        { 
        }

        /// <summary>
        /// The override adds no behaviour and returns the base steps unchanged, so the UIS plan
        /// runs exactly the usual sequence.
        /// </summary>
        public async override Task<List<CrTestPlanStep>> GetTestPlanSteps()
        {
            return await base.GetTestPlanSteps();
        }
    }
}
