/*
 * Models a Bosch DCI2 common rail injector whose flags and coding are filled in from a database
 * row, and loads the test plans linked to it. GetTestplansList queries by the injector's Name and
 * Id. It wraps each returned row as a check-type CrTestPlanBoschDCI2 that takes over the
 * injector's Design, and caches the result, so Design must be set before the first call.
 */
using Cascade.Model.Coding.Bosch;
using Cascade.ViewModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{ 
    public class CrInjectorBoschDCI2 : CrInjector
    { 
        private string boschInjectorType;
        public string BoschInjectorType { get => boschInjectorType; set => boschInjectorType = value; }
        public uint CodeType;
        public bool Checked;

        /// <summary>
        /// A new injector starts unchecked, so TestingPlanPresent reports false until a loader sets
        /// Checked.
        /// </summary>
        public CrInjectorBoschDCI2() : base()
        {
            this.Checked = false;
            this.Description = StringTable.Get(65098);
        }


        public override bool TestingPlanPresent {
            get {
                return this.Checked;
            } 
        }
        /// <summary>
        /// Returns the cached list when one exists; an empty result is cached too, so later calls
        /// never query again.
        /// </summary>
        public override async Task<List<CrTestPlan>> GetTestplansList()
        {
            if (this.TestplansList != null)
            {
                return this.TestplansList;
            }

            // The query text places the injector's Name and Id between fixed fragments.
            string cmdText = string.Concat(new[] {
                StringTable.Get(65513),
                this.Name,
                StringTable.Get(65488),
                this.Id.ToString(),
                StringTable.Get(65286)
            });
            DataTable dt = await this.GetSQLSelectResult(cmdText);

            List<CrTestPlan> testPlans = new List<CrTestPlan>();

            foreach (DataRow dr in dt.Rows)
            {
                CrTestPlanBoschDCI2 testPlan = new CrTestPlanBoschDCI2();
                testPlan.TestPlanType = TestPlanType.TESTPLAN_TYPE_CHECK;  // fixed to 2.04 Bosch Testplan
                // The id is read over the full unsigned 32-bit range of the Id field.
                testPlan.Id = Convert.ToUInt32(dr[StringTable.Get(65391)]);
                // Design is copied when the plans load, so reassigning it on the injector later
                // does not change plans already cached.
                testPlan.Design = this.Design;
                testPlans.Add(testPlan);

            }
            this.TestplansList = testPlans;

            return testPlans;
        }


        public CrInjectorBoschDCI2Coding Coding { get; } = new CrInjectorBoschDCI2Coding();
        public string Description { get; set; }
        public TestDetailDesign Design { get; set; }
        public DateTime LastModified { get; set; }
    }

    /// <summary>
    /// The coding offset a DCI2 injector row gives.
    /// </summary>
    public class CrInjectorBoschDCI2Coding
    {
        public short Offset { get; set; }
    }
}
