/*
 * Extends CrInjectorBoschNew with one ISA class per injector channel (four channels) and builds
 * the list of test plans for the injector's EAN. The testing plan counts as present only when
 * Checked is set, and the coding plan only when CodeType is nonzero. GetTestplansList queries the
 * table named by TestplanTable once, stores the result in TestplansList and returns that cached
 * list on later calls. TestplanTable and EAN must therefore be set before the first call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    public class CrInjectorBoschNewPiezo : CrInjectorBoschNew, ICrInjectorPiezo
    {
        private string boschInjectorType;

        public string BoschInjectorType
        {
            get => boschInjectorType;
            set => boschInjectorType = value;
        }

        public bool Checked;

        public CrInjectorBoschNewPiezo()
        {
            Checked = false;
            BoschInjectorType = "<injector-type>";
        }

        private BoschISAClass injector1ISAClass;
        private BoschISAClass injector2ISAClass;
        private BoschISAClass injector3ISAClass;
        private BoschISAClass injector4ISAClass;

        public BoschISAClass Injector1ISAClass
        {
            get => injector1ISAClass;
            set => injector1ISAClass = value;
        }

        public BoschISAClass Injector2ISAClass
        {
            get => injector2ISAClass;
            set => injector2ISAClass = value;
        }

        public BoschISAClass Injector3ISAClass
        {
            get => injector3ISAClass;
            set => injector3ISAClass = value;
        }

        public BoschISAClass Injector4ISAClass
        {
            get => injector4ISAClass;
            set => injector4ISAClass = value;
        }

        /// <summary>
        /// Channels 1 to 4 map onto the four properties. Any other channel, such as 0 or 5, yields
        /// null, and so does a channel whose class was never set.
        /// </summary>
        public BoschISAClass ISAClass(int channel)
        {
            switch (channel)
            {
                case 1:
                    return Injector1ISAClass;
                case 2:
                    return Injector2ISAClass;
                case 3:
                    return Injector3ISAClass;
                case 4:
                    return Injector4ISAClass;
                default:
                    return null;
            }
        }

        /// <summary>
        /// A channel outside 1 to 4 is ignored without an exception, so nothing is stored.
        /// </summary>
        public void SetISAClass(int channel, BoschISAClass ISAClass)
        {
            switch (channel)
            {
                case 1:
                    Injector1ISAClass = ISAClass;
                    break;
                case 2:
                    Injector2ISAClass = ISAClass;
                    break;
                case 3:
                    Injector3ISAClass = ISAClass;
                    break;
                case 4:
                    Injector4ISAClass = ISAClass;
                    break;
            }
        }

        public override bool TestingPlanPresent
        {
            get
            {
                return Checked;
            }
        }

        public override bool CodingPlanPresent
        {
            get
            {
                return CodeType != 0;
            }
        }

        public override async Task<List<CrTestPlan>> GetTestplansList()
        {
            // Once cached, the list is reused even if EAN or TestplanTable change afterwards.
            if (TestplansList != null)
            {
                return TestplansList;
            }

            DataTable testBaselines = await GetSQLSelectResult("SELECT * FROM " + TestplanTable + " WHERE EAN = " + EAN.ToString());

            List<CrTestPlan> testPlans = new List<CrTestPlan>();
            // Each row yields a check plan, followed by a coding plan when CodeType is nonzero.
            // Two rows thus give four entries, ordered check, coding, check, coding.
            foreach (DataRow row in testBaselines.Rows)
            {
                CrTestPlanBoschNew testPlan = new CrTestPlanBoschNew()
                {
                    EAN = (uint)Convert.ToInt64(row["EAN"])
                };
                // Every plan built here refers to this object's InjectorInfo.
                testPlan.InjectorInfo = InjectorInfo;
                testPlan.TestPlanType = TestPlanType.TESTPLAN_TYPE_CHECK;
                testPlans.Add(testPlan);

                if (CodeType != 0)
                {
                    // The coding plan is taken from the check plan through Clone and only then
                    // given the coding type.
                    CrTestPlanBoschNew codingPlan = (CrTestPlanBoschNew)testPlan.Clone();
                    codingPlan.TestPlanType = TestPlanType.TESTPLAN_TYPE_CODING;
                    testPlans.Add(codingPlan);
                }
            }

            // An empty result is cached too, so a query that found no rows is not repeated.
            TestplansList = testPlans;

            return testPlans;
        }

        public string TestplanTable { get; set; }
        public uint EAN { get; set; }
    }
}
