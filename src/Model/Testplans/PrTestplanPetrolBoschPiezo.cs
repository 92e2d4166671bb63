/*
 * Loads the steps of one PetrolBosch testplan, chosen by its PrimKey, in step-number order, and
 * keeps them in TestPlanSteps for later calls. Each row becomes either a result-criterion step or
 * a result-base step, depending on its limit values and setpoint text. The step then gets its
 * limits, timing, decimals and text copied from that row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// Testplan of CrInjector PetrolBoschPiezo
    /// </summary>
    public class PrTestplanPetrolBoschPiezo : CrTestPlan
    {
        /// <summary>
        /// Constructor, sets the TestplanForm of the InjectorType to PetrolBosch
        /// </summary>
        public PrTestplanPetrolBoschPiezo() => this.TestplanForm = CrInjector.InjectorType.PetrolBosch;

        /// <summary>
        /// retrieves all steps for this testplan from the database
        /// </summary>
        /// <returns>list of TestplanSteps</returns>
        public override async Task<List<CrTestPlanStep>> GetTestPlanSteps()
        {
            // A non-null list is returned as is, so steps are read from the database at most once
            // per instance.
            if (this.TestPlanSteps != null)
            {
                return this.TestPlanSteps;
            }

            List<CrTestPlanStep> ltps = new List<CrTestPlanStep>();

            DataTable dt = await this.GetDataTableAsync("SELECT * FROM TestplanSteps WHERE TestplanForm = '" +
                                                        this.TestplanForm +
                                                        "' AND TestplanID = " +
                                                        this.PrimKey.ToString() +
                                                        " ORDER BY TPS_StepNumber");

            foreach (DataRow dr in dt.Rows)
            {
                CrTestPlanStep ltp;

                double
                    rcValueInt = Convert.ToDouble(dr["PRC_ValueInt"]),
                    rcValueFrac = Convert.ToDouble(dr["PRC_ValueFrac"]),
                    rcMinInt = Convert.ToDouble(dr["PRC_ValueInt"]),
                    rcMinFrac = Convert.ToDouble(dr["PRC_ValueFrac"]);
                string rcSoll = Convert.ToString(dr["PRC_Sollwert"]);

                // The step is a result criterion when the limit parts add up to more than zero and
                // the setpoint does not match "b" under IsContainedOrEqual. For example, parts 0
                // and 0.5 with setpoint "12" give a criterion step, while all-zero parts give a
                // base step.
                bool TestType_IsRC = (rcValueInt + rcValueFrac + rcMinInt + rcMinFrac) > 0 &&
                                         !rcSoll.IsContainedOrEqual("b");

                ltp = TestType_IsRC ? CrTestPlanStepResultCriterion.Build() : CrTestPlanStepResultBase.Build();

                ltp.UpperLimit = rcValueInt;
                ltp.UpperLimitFrac = rcValueFrac;
                ltp.LowerLimit = rcMinInt;
                ltp.LowerLimitFrac = rcMinFrac;
                // Only the upper-limit parts decide this: integer part 0 with fraction 0.25 still
                // counts as measured.
                ltp.IsMeasured = rcValueInt > 0 || rcValueFrac > 0;

                ltp.StepNumber = Convert.ToInt32(dr["TPS_StepNumber"]);
                ltp.Duration = Convert.ToInt32(dr["TPS_Duration"]);
                ltp.Decimals = Convert.ToInt32(dr["TPS_Decimals"]);
                // Each row is one step that never triggers rework.
                ltp.StepCount = 1;
                ltp.TriggersRework = false;
                // The setpoint text is reused as the long text.
                ltp.Setpoint = rcSoll;
                ltp.LongText = rcSoll;

                ltps.Add(ltp);
            }

            // Cached before returning, so the next call takes the early return.
            this.TestPlanSteps = ltps;

            return ltps;
        }

    }
}
