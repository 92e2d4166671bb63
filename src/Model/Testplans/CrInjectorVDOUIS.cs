/*
 * Builds and caches the test plan list for a UIS injector. The first call queries the test plan
 * table for rows whose type column equals TestplanID and, if any match, yields a single
 * CrTestPlanVDOUIS carrying that ID; later calls return the cached list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    public class CrInjectorVDOUIS : CrInjector
    {
        public uint TestplanID;

        private string _identificatorExtender;
        public string IdentificatorExtender
        {
            get => _identificatorExtender;
            set => _identificatorExtender = value;
        }

        public CrInjectorVDOUIS()
        {
            IdentificatorExtender = Properties.Resources.CrInjectorIdentificatorVDOUIS;
        }

        public override async Task<List<CrTestPlan>> GetTestplansList()
        {
            List<CrTestPlan> result = TestplansList;
            // A cached list, even an empty one, skips the query, so changing TestplanID after the
            // first call has no effect.
            if (result != null)
                return result;

            DataTable linksTable = await GetSQLSelectResult($"SELECT * FROM {Properties.Resources.TableTestplans} L WHERE L.{Properties.Resources.MappingTableTypeColumn} = {TestplanID}");
            result = new List<CrTestPlan>();
            // Any number of matching rows gives just one plan, and none leaves the cached list
            // empty.
            if (linksTable.Rows.Count > 0)
            {
                CrTestPlanVDOUIS testPlan = new CrTestPlanVDOUIS();
                testPlan.TestPlanType = TestPlanType.TESTPLAN_TYPE_UIS;
                testPlan.TestplanID = TestplanID;
                result.Add(testPlan);
            }
            TestplansList = result;
            return TestplansList;
        }
    }
}
