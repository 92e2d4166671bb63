/*
 * Models a Bosch common-rail injector whose test plans live in their own table, keyed by the
 * injector's Id. GetTestplansList reads that table once and turns each row into a check plan. When
 * CodeType is positive, each check plan is followed by a paired coding plan. The result is cached
 * in TestplansList. Plan presence is reported from the Checked flag and from CodeType, not from
 * the loaded list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Data;
using System.Data.SQLite;
using Cascade.Properties;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// Extends CrInjectorBosch with its own plan table and its own rules for building and reporting
    /// plans; the two subclasses below add no members.
    /// </summary>
    public class CrInjectorBoschNew : CrInjectorBosch
    {
        private string boschInjectorType;

        /// <summary>
        /// Sole source of TestingPlanPresent; the constructor sets it false, so a new instance
        /// reports no testing plan until a caller sets it.
        /// </summary>
        public bool Checked;

        public string BoschInjectorType
        {
            get
            {
                return this.boschInjectorType;
            }
            set
            {
                this.boschInjectorType = value;
            }
        }

        public CrInjectorBoschNew()
        {
            this.Checked = false;
            // The factory table of the new series' plans (chosen: nothing names it).
            this.TestplansTableName = "TestPlansBoschNew";
        }

        public override bool TestingPlanPresent
        {
            get
            {
                return this.Checked;
            }
        }
        public override bool CodingPlanPresent
        {
            get
            {
                // Positive CodeType means coding plans exist; zero or negative means none, the
                // same test GetTestplansList uses.
                return this.CodeType > 0;
            }
        }
        public async override Task<List<CrTestPlan>> GetTestplansList()
        {
            // Once a list is cached, later calls return it without querying, so changes to Id or
            // CodeType after the first call are not reflected.
            if (this.TestplansList != null)
                return this.TestplansList;

            DataTable table = await this.GetSQLSelectResult("SELECT * FROM " + this.TestplansTableName + " WHERE Injector_UID = " + this.Id.ToString() + ";");

            List<CrTestPlan> testplans = new List<CrTestPlan>();
            // Each row adds one check plan, then its coding copy straight after when coding
            // applies; for example, three rows with CodeType 2 give six plans alternating check,
            // coding.
            foreach (DataRow row in table.Rows)
            {
                CrTestPlanBoschNew testPlan = new CrTestPlanBoschNew();
                testPlan.TestPlanType = TestPlanType.TESTPLAN_TYPE_CHECK;
                testPlan.TestplansUid = (uint)Convert.ToInt64(row["TEST_SUB_TYPE_UID"]);
                testPlan.InjectorCodeType = this.CodeType;
                testplans.Add(testPlan);
                if (this.CodeType > 0)
                {
                    // The coding plan starts as a clone of the check plan; only its type is then
                    // changed.
                    CrTestPlanBoschNew codingPlan = (CrTestPlanBoschNew)testPlan.Clone();
                    codingPlan.TestPlanType = TestPlanType.TESTPLAN_TYPE_CODING;
                    testplans.Add(codingPlan);
                }
            }

            // An empty query result is cached too, as an empty list, so the table is not read
            // again.
            this.TestplansList = testplans;
            return testplans;
        }

        public string IMAInjectorCalibFile { get; set; }
        public int IMAInjectorCalibrationFlowValue { get; set; }
        public string ModelName { get; set; }
        public double TempCompensationIntercept { get; set; }
        public double TempCompensationSlope { get; set; }
        public InjectorType TypeC { get; set; }
    }

    /// <summary>
    /// A new-series Bosch injector with a HEUI serial number (14 characters or more).
    /// </summary>
    public class CrInjectorHEUIBoschNew : CrInjectorBoschNew
    {
    }

    /// <summary>
    /// A new-series Bosch injector with a shorter Intbz serial number.
    /// </summary>
    public class CrInjectorIntbzBoschNew : CrInjectorBoschNew
    {
    }
}
