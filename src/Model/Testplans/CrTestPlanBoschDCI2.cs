/*
 * Builds the step list for a test plan of one part type and caches it. It takes the base class's
 * steps, then appends one step per database row whose PartType and TestPlanId match this plan. The
 * step class is chosen by a flag column, and default upper limits are filled in where a row leaves
 * them below a minimum. The result is stored in Steps, so later calls skip the database.
 */
using Cascade.Model.Coding.Bosch;
using Cascade.Model.DeviceCommunication;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    public class CrTestPlanBoschDCI2 : CrTestPlan
    {
        /// <summary>
        /// The origin.
        /// </summary>
        private string origin;

        /// <summary>
        /// Gets or sets the origin.
        /// </summary>
        /// <value>
        /// The origin.
        /// </value>
        public string Origin { get => origin; set => origin = value; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CrTestPlanBoschDCI2"/> class.
        /// </summary>
        public CrTestPlanBoschDCI2()
        {
        }

        /// <summary>
        /// The injectors list.
        /// </summary>
        private List<string> injectorsList;

        /// <summary>
        /// Gets or sets the injectors list.
        /// </summary>
        /// <value>
        /// The injectors list.
        /// </value>
        public List<string> InjectorsList { get => injectorsList; set => injectorsList = value; }


        /// <summary>
        /// Gets the test plan steps asynchronous.
        /// </summary>
        /// <returns></returns>
        public override async Task<List<CrTestPlanStep>> GetTestPlanSteps()
        {
            // Once Steps is set, the cached list is returned as it is, so database changes or a
            // new PartType after the first call are not seen.
            if (Steps != null)
                return Steps;

            List<CrTestPlanStep> crTestPlanList = await base.GetTestPlanSteps();

            // Single quotes in PartType are doubled before it is put into the SQL text; a null
            // PartType concatenates as an empty string.
            DataTable filteredCrTestPlanDt = await GetSQLSelectResult("SELECT * FROM Steps WHERE PartType = '" + PartType?.Replace("'", "''") + "' AND TestPlanId = " + Id + ";");

            foreach (DataRow row in filteredCrTestPlanDt.Rows)
            {
                double lowerLimit = Convert.ToDouble(row["Lower Limit"]);
                double upperLimit = Convert.ToDouble(row["Upper Limit"]);
                double specificCodingMin = Convert.ToDouble(row["Coding Min"]);
                double specificCodingMax = Convert.ToDouble(row["Coding Max"]);

                string useNumericalLimitText = row["Use Numerical Limit"].ToString();
                string stepDescription = row["Step Description"].ToString();
                // Only the exact, case-sensitive text "True" selects numeric limits; any other
                // value, such as "true" or empty, creates a CrTestPlanStepDME.
                bool useNumericalLimit = string.Equals(useNumericalLimitText, "True");

                CrTestPlanStep crTestPlan;
                if (useNumericalLimit)
                    crTestPlan = new CrTestPlanStep();
                else
                    crTestPlan = new CrTestPlanStepDME();

                // An upper limit below DBL_MIN_LIMIT becomes 60% of the lower limit; for example,
                // a lower limit of 50 gives an upper limit of 30.
                if (upperLimit < Constants.DBL_MIN_LIMIT)
                    upperLimit = lowerLimit * 0.6;

                // A coding max below DBL_MIN_LIMIT becomes 116% of the coding min; for example, 10
                // gives 11.6.
                if (specificCodingMax < Constants.DBL_MIN_LIMIT)
                    specificCodingMax = specificCodingMin * 1.16;

                crTestPlan.SpecificCodingMin = specificCodingMin;
                crTestPlan.SpecificCodingMax = specificCodingMax;
                crTestPlan.LowerLimit = lowerLimit;
                crTestPlan.UpperLimit = upperLimit;

                // These flags are checked after the defaults are applied: a step is readable if
                // either limit is positive and writable if either coding bound is positive, so an
                // all-zero row leaves both false.
                crTestPlan.ValidCodingToRead = lowerLimit > Constants.DBL_ZERO || upperLimit > Constants.DBL_ZERO;
                crTestPlan.ValidCodingToWrite = specificCodingMin > Constants.DBL_ZERO || specificCodingMax > Constants.DBL_ZERO;

                crTestPlan.StepDescription = stepDescription;
                crTestPlan.StepInfo = stepDescription;
                crTestPlan.StepCount = 1;
                crTestPlan.StepLimit = Convert.ToInt32(row["Step Limit"]);
                crTestPlan.StepDecimals = Convert.ToInt32(row["Decimals"]);
                crTestPlan.StepDuration = Convert.ToInt32(row["Duration"]);

                crTestPlanList.Add(crTestPlan);
            }

            // Stores the combined list so the next call returns it early.
            Steps = crTestPlanList;

            return crTestPlanList;
        }

        public string PartType { get; set; }
        public TestDetailDesign Design { get; set; }
    }
}
