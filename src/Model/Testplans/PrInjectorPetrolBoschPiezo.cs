/*
 * Loads the PetrolBosch testplans that belong to the current base plan and keeps them in
 * TestPlansList, so later calls return the same list without querying again. Each database row
 * becomes a PrTestplanPetrolBoschPiezo that carries only its key and type; that object loads its
 * own steps through GetTestPlanSteps.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// TestplansList for CrInjector PetrolBoschPiezo
    /// </summary>
    public class PrInjectorPetrolBoschPiezo : CrInjector
    {
        /// <summary>
        /// Constructor, sets the TestplanForm of the InjectorType to PetrolBosch
        /// </summary>
        public PrInjectorPetrolBoschPiezo() => this.TestplanForm = CrInjector.InjectorType.PetrolBosch;

        /// <summary>
        /// retrieves all testplans for this injectortype from the Database
        /// </summary>
        /// <returns>testplans List of PrTestplanPetrolBoschPiezo</returns>
        public override async Task<List<CrTestPlan>> GetTestplansList()
        {
            // A non-null list means the plans were already loaded, and an empty list still counts
            // as loaded.
            if (this.TestPlansList != null)
            {
                return this.TestPlansList;
            }

            // Ordering by Prim_Key makes the returned list follow key order.
            DataTable dtTestPlans = await this.GetDataTableAsync("SELECT * FROM Testplans WHERE TestplanForm = '" +
                                                                 this.TestplanForm +
                                                                 "' AND BasePlanID = " +
                                                                 ((uint)this.BasePlanID).ToString() +
                                                                 " ORDER BY Prim_Key");

            List<CrTestPlan> testplans = new List<CrTestPlan>();

            foreach (DataRow dr in dtTestPlans.Rows)
            {
                // Only the type and key are filled here; the steps are left for the testplan to
                // load itself.
                PrTestplanPetrolBoschPiezo testplan = new PrTestplanPetrolBoschPiezo();
                testplan.TestplanType = CrTestPlan.TestPlanType.Testplan;
                testplan.PrimKey = (uint)Convert.ToInt32(dr["Prim_Key"]);
                testplans.Add(testplan);
            }

            // Cached before returning, so the next call takes the early return.
            this.TestPlansList = testplans;

            return testplans;
        }

    }
}
