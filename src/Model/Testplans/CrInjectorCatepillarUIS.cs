/*
 * Builds the single Catepillar UIS plan entry for an injector. GetTestplansList queries the plan
 * table for the row whose id equals TestplanID. If such a row exists, it returns the plan object
 * made in the constructor, with its type and Id set. The result is cached in TestplansList, so
 * TestplanID must be set before the first call, and later calls return the cached list without
 * querying again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    public class CrInjectorCatepillarUIS : CrInjector
    {
        /// <summary>
        /// Plan id spliced into the WHERE clause of the plan query; it stays 0 until a caller sets
        /// it.
        /// </summary>
        public UInt32 TestplanID = 0;

        public CrInjectorCatepillarUIS()
        {
            this.Name = "Catepillar UIS";
            this.Manufacturer = "Catepillar";
            // The factory table that describes each plan.
            this.TestplansTableName = "Testplan_Info";
            // The plan the maker gives its version; GetTestplansList gives it its Id.
            this.Testplan = new CrTestPlanCatepillarUIS();
        }

        public override async Task<List<CrTestPlan>> GetTestplansList()
        {
            // The list is cached after the first call, even when it is empty, so a later change to
            // TestplanID has no effect here.
            if (this.TestplansList != null)
            {
                return this.TestplansList;
            }

            string queryStatement = "SELECT TESTPLAN_ID AS TestPlanId, TESTPLAN_ERROR AS Error, TOOL_NAME AS ToolName,"
                + " TOOL_NAME_LINE AS Line, TOOL_NAME_STATION AS Station, FAM_LEVEL1 AS level1, FAM_LEVEL2 AS level2, FAM_LEVEL3 AS level3,"
                + " TESTPLAN_STATUS AS Status, TESTP_TYPE AS TestPlanType, DESC_TESTPLAN AS TestPlanName FROM " + this.TestplansTableName
                + " WHERE TESTPLAN_ID = " + TestplanID + ";";

            DataTable queryResultTable = await GetSQLSelectResult(queryStatement);
            List<CrTestPlan> testplanContainers = new List<CrTestPlan>();
            // No matching row yields an empty list. Otherwise the only entry is the constructor's
            // plan object, reused rather than newly created.
            if (queryResultTable.Rows.Count > 0)
            {
                CrTestPlanCatepillarUIS testplanContainer = (CrTestPlanCatepillarUIS)this.Testplan;
                testplanContainer.TestPlanType = TestPlanType.TESTPLAN_TYPE_CHECK;
                testplanContainer.Id = TestplanID;

                testplanContainers.Add(testplanContainer);
            }

            this.TestplansList = testplanContainers;
            return this.TestplansList;
        }

        private string identificatorExtender;

        public string IdentificatorExtender
        {
            get { return this.identificatorExtender; }
            set { this.identificatorExtender = value; }
        }

        public string Manufacturer { get; set; }
    }
}
