/*
 * Supplies test plan steps by returning the inherited Steps list as is, without loading or
 * filtering anything.
 */
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Cascade.Model.Testplans
{
    public class PrTestPlanUser : CrTestPlanUser
    {
        public PrTestPlanUser() 
        {
            
        }
        /// <summary>
        /// Completes synchronously, because nothing inside is awaited.
        /// </summary>
        public async override System.Threading.Tasks.Task<List<CrTestPlanStep>> GetTestPlanSteps()
        {
            return Steps;
        }
    }
}
