/*
 * Describes one Bosch common-rail injector under test, with its coding settings and the IVM unit
 * it sits on. GetTestplansList reads the injector's rows from the InjectorTests table, keyed by
 * the trimmed bar code, and builds at most one test plan. It caches the result in TestplansList,
 * so later calls reuse that list without querying again. Whether the plan codes or only checks
 * depends on CodingPointsPerInjector, which must be set before the first call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Cascade.Model.Coding.Bosch;

namespace Cascade.Model.Testplans
{
    public class CrInjectorBosch : CrInjector
    {
        private string injectorHolder;
        public uint CodeType;

        /// <summary>
        /// The tester's IVM unit the injector sits on, and whether the tester still reports it.
        /// </summary>
        public string IVM_Unit { get; set; }
        public bool IsOnline { get; set; }
        private bool allowRelaxedCodingTolerances;
        private double imaQuantifier;
        private string identificatorExtender;
        /// <summary>
        /// Null or empty values are ignored and the previous holder is kept, so the constructor's
        /// "D" stays until a non-empty value is assigned.
        /// </summary>
        public override string InjectorHolder
        {
            get => injectorHolder;
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                injectorHolder = value;
            }
        }

        public bool AllowRelaxedCodingTolerances
        {
            get => allowRelaxedCodingTolerances;
            set => allowRelaxedCodingTolerances = value;
        }

        public double IMAQuantifier
        {
            get => imaQuantifier;
            set => imaQuantifier = value;
        }

        public string IdentificatorExtender
        {
            get => identificatorExtender;
            set => identificatorExtender = value;
        }

        public CrInjectorBosch()
        {
            injectorHolder = "D";
        }

        public override bool CodingPlanPresent
        {
            get
            {
                // Zero or negative coding points both mean there is no coding plan.
                return CodingPointsPerInjector > 0;
            }
        }

        public override async Task<List<CrTestPlan>> GetTestplansList()
        {
            // An empty list is cached as well, so an injector with no tests is not queried again.
            if (TestplansList != null)
            {
                return TestplansList;
            }
            // The injector's tests, newest first.
            DataTable table = await GetSQLSelectResult(string.Concat(new string[]
            {
                "SELECT * FROM InjectorTests WHERE inj_id=",
                IdentCodeTrim,
                " ORDER BY CYUS DESC, Date DESC"
            }));
            List<CrTestPlan> testPlans = new List<CrTestPlan>();
            // Only the number of rows matters here: any rows give exactly one plan, and no rows
            // give an empty list.
            if (table.Rows.Count > 0)
            {
                CrTestPlanBosch testPlan = new CrTestPlanBosch();
                // With 3 coding points the plan codes and CodingEnabled becomes true. With 0 it
                // only checks, and CodingEnabled keeps its earlier value.
                if (CodingPointsPerInjector > 0)
                {
                    testPlan.TestPlanType = TestPlanType.TESTPLAN_TYPE_CODING;
                    CodingEnabled = true;
                }
                else
                {
                    testPlan.TestPlanType = TestPlanType.TESTPLAN_TYPE_CHECK;
                }
                testPlan.Id = Id;
                testPlans.Add(testPlan);
            }
            TestplansList = testPlans;
            return testPlans;
        }

        public bool CodingEnabled { get; set; }
        public int CodingPointsPerInjector { get; set; }
        /// <summary>
        /// The injector's ident code: its ISA code (BarCode) without padding.
        /// </summary>
        public string IdentCodeTrim => BarCode?.Trim();
        public string BarCode { get; set; }
        public double ISAMinLeakageCurrent { get; set; }
        public string ISARankVariationMinFlow { get; set; }
    }
}
