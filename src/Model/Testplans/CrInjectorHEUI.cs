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
        public CrInjectorHEUI()
        {
            ErrorReporter2.adnl(this, StringTable.rnf(3547));
        }

        /// <summary>
        /// Get the injector testplans list
        /// </summary>
        /// <returns>An awaitable task with generic list of TestPlans as a result </returns>
        public override async Task<List<CrTestPlan>> GetTestplansList()
        {
            // If a plan list is already cached, it is returned without querying the database
            // again.
            if (InjectorTableReader.adnp(this) != null)
            {
                return InjectorTableReader.adnp(this);
            }
            uint testplanId = IdentifierProvider.adpl(this);
            string query = string.Concat(new string[]
            {
                "Database=",
                ConnectionTextProvider.adnr(this),
                ";WhereStepId=",
                IdFormatter.xhb(ref testplanId),
                ";WhereBoth="
            });
            DataTable dataTable = await QueryBuilder.abib(this, query);
            // At most one HEUI plan is built, and only when the query returns any rows.
            List<CrTestPlan> ListOfTestPlans = new List<CrTestPlan>();
            bool hasRows = dataTable.Rows.Count > 0;
            if (hasRows)
            {
                CrTestPlanHEUI testPlanHEUI = new CrTestPlanHEUI();
                TestplanIdSetter.adnz(testPlanHEUI, IdentifierProvider.adpl(this));
                gle.aedb(testPlanHEUI, InjectorInfo.adpp(this));
                TestPlanTypeSetter.adnx(testPlanHEUI, (TestPlanType)EmbeddedData.GetInt(1));
                ListOfTestPlans.Add(testPlanHEUI);
            }
            // The list is stored on the injector even when empty, so the next call returns it from
            // the cache instead of querying again.
            InjectorTestplanAssigner.adod(this, ListOfTestPlans);
            return ListOfTestPlans;
        }
    }
}
