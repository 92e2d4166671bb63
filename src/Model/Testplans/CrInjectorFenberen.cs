/*
 * Loads the test plan list for a Fenberen injector by selecting rows with this injector's Id from
 * the universal test plan table. The result is cached in TestplansList, so later calls return the
 * same list without another query. At most one test plan is produced: a check plan named from the
 * first matching row, carrying this injector's Id and data bundle.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    public class CrInjectorFenberen : CrInjector
    {
        public CrInjectorFenberenConfiguration Configuration { get; set; }
        public string InjectorDataBundle { get; set; }

        public CrInjectorFenberen()
        {
            // GetTestplansList builds its query from this table name.
            this.TestplansTableName = "t_universal_testplan";
        }

        // ------------------------------------------------------------------
        // CrInjector_GetTestplansList
        // ------------------------------------------------------------------
        public override async Task<List<CrTestPlan>> GetTestplansList()
        {
            // A cached list is returned as is, even an empty one, so rows added to the table later
            // are not seen.
            if (this.TestplansList != null)
                return this.TestplansList;

            DataTable dtFenberen = await this.GetSQLSelectResult(
                "SELECT * FROM " + this.TestplansTableName + " WHERE injector_id = " + this.Id);

            List<CrTestPlan> result = new List<CrTestPlan>();
            // Extra matching rows are ignored; only the first one supplies the name.
            if (dtFenberen.Rows.Count > 0)
            {
                CrTestPlanFenberen nextTp = new CrTestPlanFenberen();
                nextTp.TestPlanType       = TestPlanType.TESTPLAN_TYPE_CHECK;
                nextTp.Id                 = this.Id;
                nextTp.Name               = Convert.ToString(dtFenberen.Rows[0]["testplan_name"]);
                nextTp.InjectorDataBundle = this.InjectorDataBundle;
                result.Add(nextTp);
            }
            this.TestplansList = result;
            return result;
        }
    }

    /// <summary>
    /// The programming tool version a Fenberen injector's data was made with.
    /// </summary>
    public class CrInjectorFenberenConfiguration
    {
        public int ManufacturerMajorVersion { get; set; }
    }
}
