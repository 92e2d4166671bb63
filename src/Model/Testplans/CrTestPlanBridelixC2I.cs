/*
 * Builds a test plan's step list by appending one step per row of the ProgSchritt table to the
 * steps supplied by the base class. GetTestPlanSteps caches its result in Steps, so the query runs
 * only while Steps is null. TestName and TestOptions select the rows, so they must be set before
 * the first call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Cascade.Model.Coding;
using Cascade.Resources;

namespace Cascade.Model.Testplans
{
    public class CrTestPlanBridelixC2I : CrTestPlanBridelix
    {
        public CrTestPlanBridelixC2I()
            : base()
        {
            
        }

        public override async Task<List<CrTestPlanStep>> GetTestPlanSteps()
        {
            // Once Steps is filled it is returned as is, so later changes to TestName or
            // TestOptions have no effect.
            if (Steps != null)
            {
                return Steps;
            }

            List<CrTestPlanStep> steps = new List<CrTestPlanStep>();
            steps = await base.GetTestPlanSteps();

            // Single quotes in TestName are doubled for the SQL literal, and a null TestName
            // becomes an empty literal. TestOptions is inserted unquoted, so it must already be a
            // valid SQL value. Rows come in Nr order, which fixes the order in which steps are
            // appended.
            DataTable resultPinHi = await BridelixTestPlanImport.GetBridelixOpenTestPlan(this,
                  "SELECT * FROM [ProgSchritt]"
                  + " WHERE "
                  + " [Programm] = '" + TestName?.Replace("'", "''") + "'"
                  + " AND [Optionen] = " + TestOptions
                  + " ORDER BY [Nr]"
            );

            //Parse data
            foreach (DataRow row in resultPinHi.Rows)
            {
                int gotoStepNr = BridelixTestPlanImport.GetNumber(row["Sprungzl."]);
                
                string compType = BridelixTestPlanImport.GetBoschString(row["Typ"]);
                // When the VK column reads as set, the row yields a plain CrTestPlanStep with no
                // measurement settings.
                bool shouldSkip = BridelixTestPlanImport.GetBosch(BridelixTestPlanImport.GetBoschString(row["VK"]));
                CrTestPlanStep step;

                if (!shouldSkip)
                {
                    double targetPressure = Convert.ToDouble(row["Sol"]);
                    CrTestPlanStepMeasure stepMeasure = new CrTestPlanStepMeasure();

                    stepMeasure.StepMinTargetValue = 0;
                    stepMeasure.StepMaxTargetValue = 0;
                    // Both unlimited thresholds take Sol divided by 100, so 2500 gives 25.
                    stepMeasure.StepUnlimitedMaxValue = targetPressure / 100;
                    stepMeasure.StepUnlimitedMinValue = targetPressure / 100;
                    step = stepMeasure;

                    // Types containing F_UPSTRO or F_UPSTRU leave the unlimited thresholds off.
                    // F_DURCHFL rows measure leakage instead of injection quantity, and they may
                    // skip only when the jump target is positive.
                    stepMeasure.UseUnlimitedTresholds = !compType.Contains("F_UPSTRO") && !compType.Contains("F_UPSTRU");
                    stepMeasure.IsPressureStep = targetPressure > 0;
                    stepMeasure.MeasureInjectionQuantity = compType != "F_DURCHFL";
                    stepMeasure.MeasureLeakage = compType == "F_DURCHFL";
                    step.StepSkippingEnabled = compType == "F_DURCHFL" && gotoStepNr > 0;
                }
                else
                {
                    step = new CrTestPlanStep();
                }

                step.GotoStepNr = gotoStepNr;
                // Sollwert is truncated, not rounded, so 12.7 becomes 12.
                step.StepTargetValue = (int)Convert.ToDouble(row["Sollwert"]);
                step.ControlTimeTenthSeconds = BridelixTestPlanImport.GetNumber(row["Steuerzeit"]);
                step.StepMaxLimit = BridelixTestPlanImport.GetNumber(row["Grenzwert Max"]);
                step.StepType = compType;
                steps.Add(step);
            }

            Steps = steps;
            return steps;
        }

        public string TestName { get; set; }
        public string TestOptions { get; set; }
    }
}
