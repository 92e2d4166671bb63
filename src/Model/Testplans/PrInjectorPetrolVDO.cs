/*
 * Builds this injector's list of test plans from the database and caches it on the injector. Each
 * stored row becomes one standard-type plan with only its ID set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans {
    public class PrInjectorPetrolVDO : CrInjector {
        public PrInjectorPetrolVDO() {
            Name = "Petrol Injector VDO 2201";
        }

        public override async Task<List<CrTestPlan>> GetTestplansList() {
            // A non-null Testplans means an earlier call already loaded the list, so the database
            // is not queried again.
            if (Testplans != null)
            {
                return Testplans;
            }
            // Rows must match both this injector's Name and VersionIndex, and ordering by plan ID
            // keeps the list order stable.
            DataTable storedTestplans = await Database.DBAdapter.Execute("SELECT * FROM PrTestplanAndroid WHERE TestplanOwner = '" + Name + "' AND TestplanVersion = " + VersionIndex + " ORDER BY IdPrTestPlan");
            var newTestplan = new List<CrTestPlan>();
            foreach (DataRow testPlanRow in storedTestplans.Rows)
            {
                PrTestplanPetrolVDO testplan = new PrTestplanPetrolVDO();

                testplan.TestplanID = (uint)Convert.ToInt32(testPlanRow["IdPrTestPlan"]);
                testplan.TestplanType = TestPlanType.Standard;

                newTestplan.Add(testplan);
            }
            Testplans = newTestplan;
            return newTestplan;
        }
    }
}
