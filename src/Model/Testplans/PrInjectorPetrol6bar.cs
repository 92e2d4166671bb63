/*
 * Fetches the test plans for a 'PRI' petrol injector, matched on this injector's type and id, and
 * caches the list in TestplansList. Each row becomes a PrTestplanPetrol6bar marked Petrol6Bar that
 * holds only Id and Name.
 */
using System.Data;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    public class PrInjectorPetrol6bar : CrInjector
    {
        public PrInjectorPetrol6bar()
        {

        }

        public override async Task<List<CrTestPlan>> GetTestplansList()
        {
            // A cached empty list still counts as loaded, so the query runs only while
            // TestplansList is null.
            if (TestplansList != null)
            {
                return TestplansList;
            }

            DataTable testplans = null;
            // Doubling single quotes keeps the type text inside its SQL literal; Id is appended as
            // a bare number.
            testplans = await GetSQLSelectResult("SELECT TP_ID AS Id, TP_ID AS UniqueId, TP_Name As Name, Injector_Code AS InjectorCode FROM Testplans WHERE Regulator = 'PRI' AND Injector_Type = '" + Convert.ToString(this.InjectorType)?.Replace("'", "''")
                + "' AND Injector_ID = " + this.Id);
            List<CrTestPlan> tplist = new List<CrTestPlan>();
            foreach (DataRow row in testplans.Rows)
            {
                var tp = new PrTestplanPetrol6bar() { TestPlanType = TestPlanType.Petrol6Bar };
                // The boxed column is a long, so it must be unboxed as long before narrowing to
                // uint.
                tp.Id = (uint)(long)row["Id"];
                tp.Name = Convert.ToString(row["Name"]);
                tplist.Add(tp);
            }
            TestplansList = tplist;
            return tplist;
        }
    }
}
