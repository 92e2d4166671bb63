using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// Injector variant whose plan list holds at most one plan, of type AFZ, sharing the injector's
    /// ID and data bundle.
    /// </summary>
    public class CrInjectorFenberen : CrInjector
    {
        public CrInjectorFenberen()
        {
            this.TableName = "INJECTOR_TABLE_NAME";
        }

        // ------------------------------------------------------------------
        // CrInjector_GetTestplansList
        // ------------------------------------------------------------------
        public override async Task<List<CrTestPlan>> GetTestplansList()
        {
            // The list is cached after the first load, so later calls return the same instance and
            // never query again.
            if (this.Testplans != null)
                return this.Testplans;

            DataTable dtFenberen = await this.GetDataTableAsync(
                "INJECTOR_QUERY_PART_1" + this.TableName + "INJECTOR_QUERY_PART_2" + this.ID + "INJECTOR_QUERY_PART_3");

            List<CrTestPlan> result = new List<CrTestPlan>();
            // No rows yields an empty list, which is cached too, so the query is not repeated.
            if (dtFenberen.Rows.Count > 0)
            {
                CrTestPlanFenberen nextTp = new CrTestPlanFenberen();
                nextTp.TestPlanType       = TestPlanType.AFZ;
                nextTp.ID                 = this.ID;
                nextTp.InjectorDataBundle = this.InjectorDataBundle;
                result.Add(nextTp);
            }
            this.Testplans = result;
            return result;
        }
    }
}
