using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// Provides the Injector object for HEUI.
    /// </summary>

    public class CrInjectorHEUI : CrInjector
    {
        public CrInjectorHEUIConfiguration Configuration { get; set; }

        public CrInjectorHEUI()
        {
            TestplansTableName = StringTable.rnf(3547);
        }

        /// <summary>
        /// Get the injector testplans list
        /// </summary>
        /// <returns>An awaitable task with generic list of Testplans as a result </returns>
        public override async Task<List<CrTestPlan>> GetTestplansList()
        {
            // If a plan list is already cached, it is returned without querying the database
            // again.
            if (TestplansList != null)
            {
                return TestplansList;
            }
            uint testplanId = Id;
            string query = string.Concat(new string[]
            {
                "Database=",
                TestplansTableName,
                ";WhereStepId=",
                testplanId.ToString(),
                ";WhereBoth="
            });
            DataTable dataTable = await GetSQLSelectResult(query);
            // At most one HEUI plan is built, and only when the query returns any rows.
            List<CrTestPlan> ListOfTestPlans = new List<CrTestPlan>();
            bool hasRows = dataTable.Rows.Count > 0;
            if (hasRows)
            {
                CrTestPlanHEUI testPlanHEUI = new CrTestPlanHEUI();
                testPlanHEUI.Id = Id;
                testPlanHEUI.Name = Info;
                testPlanHEUI.TestPlanType = (TestPlanType)EmbeddedData.GetInt(1);
                ListOfTestPlans.Add(testPlanHEUI);
            }
            // The list is stored on the injector even when empty, so the next call returns it from
            // the cache instead of querying again.
            TestplansList = ListOfTestPlans;
            return ListOfTestPlans;
        }
    }

    /// <summary>
    /// The programming tool version a HEUI injector's data was made with.
    /// </summary>
    public class CrInjectorHEUIConfiguration
    {
        public int ManufacturerMajorVersion { get; set; }
    }
}
