/*
 * Builds a test plan's step list from the base class's steps plus the sweep steps of the named
 * plan, joined to nozzle and coding rows whose CalibrationBias values match. The result is cached
 * in Steps. For each row, spray codes containing "###" are dropped. A calibrated pulse width or
 * quantity replaces the plain one when it is positive. Rows from a "Second" section move their
 * values into the second-pulse slots. The C times are then derived from pulse width times quantity
 * in thousandths.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Cascade.Model.Coding;
using Cascade.Model.Coding.Valderia;
using Cascade.ViewModel;

namespace Cascade.Model.Testplans
{
    public class CrTestPlanValderiaRS : CrTestPlan
    {
        /// <summary>
        /// The RS sections of a plan ID (@TestPlanID), with the plan's name.
        /// </summary>
        public const string SQLselect = "SELECT TestplanName FROM rTestSection WHERE TestplanId = @TestPlanID";

        public CrTestPlanValderiaRS()
        { TestplanFilename = "091010.mst2"; }

        private List<string> _injectorsList;

        public List<string> InjectorsList
        {
            get { return _injectorsList; }
            set { _injectorsList = value; }
        }

        public override Task<List<CrTestPlanStep>> GetTestPlanSteps()
        {
            async Task<List<CrTestPlanStep>> CrTestPlanValderiaSteps()
            {
                if (Steps != null)
                    return Steps;
                var result = new List<CrTestPlanStep>();
                result = await base.GetTestPlanSteps();
                var planName = Name?.Replace("'", "''");
                // Because of the joins, a nozzle with no coding row of equal CalibrationBias
                // yields no steps, and several matching coding rows repeat the same sweep step.
                var dt = await GetSQLSelectResult(
                    $@"SELECT NozzleId, SprayCode, PulseSectionDescription, SweepStepIndex,
PulseWidthMicroSeconds, QuantityInMilliGrams, CalibratedPulseWidthMicroSeconds, CalibratedQuantityInMilliGrams,
SecondPulseWidthMicroSeconds, SecondQuantityInMilliGrams
FROM rSweepStep 
INNER JOIN rTestSection ON rTestSection.Id = rSweepStep.SectionId
INNER JOIN rNozzle ON rNozzle.TestplanId = rTestSection.TestplanId
INNER JOIN rCoding ON rCoding.TestplanId = rTestSection.TestplanId
WHERE rTestSection.TestplanName = '{planName}' AND rTestSection.TestplanId = '{Id}' AND rCoding.CalibrationBias = rNozzle.CalibrationBias ORDER BY rNozzle.Position, SweepStepIndex"
);
                // Rows arrive sorted by nozzle position and then sweep index, and they are
                // appended in that order.
                foreach (DataRow dr in dt.Rows)
                {
                    double pw = Convert.ToDouble(dr["PulseWidthMicroSeconds"]);
                    double qty = Convert.ToDouble(dr["QuantityInMilliGrams"]);
                    double pw_calibrated = Convert.ToDouble(dr["CalibratedPulseWidthMicroSeconds"]);
                    double qty_calibrated = Convert.ToDouble(dr["CalibratedQuantityInMilliGrams"]);
                    double pw_second = Convert.ToDouble(dr["SecondPulseWidthMicroSeconds"]);
                    double qty_second = Convert.ToDouble(dr["SecondQuantityInMilliGrams"]);
                    var sprayCode = Convert.ToString(dr["SprayCode"]);
                    var section = Convert.ToString(dr["PulseSectionDescription"]);
                    if (sprayCode.Contains("###")) continue;

                    // The calibrated value wins only when it is above zero: pw=400 with a
                    // calibrated value of 0 stays 400, while a calibrated value of 410 gives 410.
                    pw = pw_calibrated > 0 ? pw_calibrated : pw;
                    qty = qty_calibrated > 0 ? qty_calibrated : qty;
                    // In a "Second" section, the chosen values overwrite the row's own
                    // second-pulse columns and the first pulse is zeroed.
                    if (section.Contains("Second"))
                    {
                        pw_second = pw;
                        qty_second = qty;
                        pw = 0;
                        qty = 0;
                    }
                    // A step with any positive timing or quantity becomes the Fenberen step type; an
                    // all-zero row stays a plain step.
                    bool Cs_exist = pw + qty + pw_second + qty_second > 0;

                    CrTestPlanStep step;
                    if (Cs_exist)
                        step = new CrTestPlanStepFenberen();
                    else
                        step = new CrTestPlanStep();

                    step.C1InMicroSeconds = pw;
                    // C3 is the pulse width scaled by the quantity in thousandths: pw=300 and
                    // qty=20 give 300 × 0.02 = 6.
                    step.C3InMicroSeconds = pw * (qty / 1000.0);
                    step.C5InMicroSeconds = pw_second;
                    // The second pulse is derived the same way, and the result is stored as the
                    // delta C2 time.
                    step.DeltaC2InMicroSeconds = pw_second * (qty_second / 1000.0);
                    step.IgnoreC2 = pw > 0 || qty > 0;
                    step.IgnoreC4 = pw_second > 0 || qty_second > 0;
                    step.Id = Convert.ToInt32(dr["SweepStepIndex"]);
                    // The nozzle id is read as a double and cast to int, so any fractional part is
                    // truncated toward zero.
                    step.NozzleId = (int)Convert.ToDouble(dr["NozzleId"]);
                    // These counts are not read from the row; every step gets one repetition and
                    // one injector.
                    step.RepetitionCount = 1;
                    step.InjectorCount = 1;
                    step.SprayCode = sprayCode;
                    step.BaseSprayCode = sprayCode;

                    result.Add(step);
                }
                Steps = result;

                return result;
            }

            return CrTestPlanValderiaSteps();
        }
    }
}
