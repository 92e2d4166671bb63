/*
 * Builds the step list of a test plan from database rows selected by TestplanID. GetTestPlanSteps
 * reads each row and makes a measure step when the temperature or pressure setpoint is positive,
 * and a prepare step otherwise. It then fills the fields both step kinds share. A second pass
 * gives each "Cool Down" prepare step the setpoints and measure flags of the step that follows it.
 * The finished list is stored in the inherited Steps and also returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    public class CrTestPlan4pinUIS : CrTestPlan
    {
        /// <summary>
        /// Picks which rows GetTestPlanSteps loads, so it must be set before that call.
        /// </summary>
        public uint TestplanID;

        public CrTestPlan4pinUIS()
        {
        }

        /// <summary>
        /// Loads the test plan steps from the database.
        /// </summary>
        public override async Task<List<CrTestPlanStep>> GetTestPlanSteps()
        {
            List<CrTestPlanStep> testPlanSteps = new List<CrTestPlanStep>();
            string sQuery = "SELECT * FROM testplan_steps_name WHERE testplan_id = " + TestplanID.ToString();

            DataTable dataTable = await GetSQLSelectResult(sQuery);
            DataTable dt = dataTable; // Direct reference, avoid unnecessary cloning
            foreach (DataRow row in dt.Rows)
            {
                double dTempSetpoint = Convert.ToDouble(row["Temperature_setpoint"]);
                double dPressureSetpoint = Convert.ToDouble(row["Pressure_setpoint"]);
                double dPreramp = Convert.ToDouble(row["Preramp_duration"]);
                double dPostRamp = Convert.ToDouble(row["Postramp_duration"]);
                double dHoldingTime = Convert.ToDouble(row["Hold_duration"]);
                double dDwellTime = Convert.ToDouble(row["Dwell_duration"]);
                // A hold shorter than the preramp is lengthened by the preramp: preramp 10 and
                // hold 4 give a hold of 14, while a hold of 12 stays 12.
                if (dHoldingTime < dPreramp) dHoldingTime = dPreramp + dHoldingTime;
                CrTestPlanStep crprobe_step;
                // If both setpoints are zero or negative, the row becomes a prepare step with only
                // timings. For example, temperature 0 and pressure 2.5 give a measure step that
                // measures flow rate but not temperature.
                if (dTempSetpoint > 0 || dPressureSetpoint > 0)
                {
                    // The Pressure_setpoint column feeds FlowMeterSetpoint, while PressureSetpoint
                    // comes from Pressure_atmospheric and PumpSetpoint from Pressure_compressor.
                    crprobe_step = new CrTestPlanStepMeasure4pinUIS
                    {
                        TemperatureSetpoint = dTempSetpoint,
                        PressureSetpoint = Convert.ToDouble(row["Pressure_atmospheric"]),
                        FlowMeterSetpoint = dPressureSetpoint,
                        PumpSetpoint = Convert.ToDouble(row["Pressure_compressor"]),
                        TempMeasure = (dTempSetpoint > 0),
                        FlowRateMeasure = (dPressureSetpoint > 0),
                        PrerampTime = dPreramp,
                        PostrampTime = dPostRamp,
                        HoldingTime = dHoldingTime,
                        DwellTime = dDwellTime,
                    };
                }
                else
                {
                    crprobe_step = new CrTestPlanStepPrepare4pinUIS
                    {
                        PrerampTime = dPreramp,
                        PostrampTime = dPostRamp,
                        HoldingTime = dHoldingTime,
                        DwellTime = dDwellTime,
                    };
                }
                // These fields are set after construction for both step kinds, and the source
                // columns are cast straight to MeasurementSystemSourceType.
                crprobe_step.StepID = Convert.ToInt32(row["TestPlanStep_id"]);
                crprobe_step.StepName = Convert.ToString(row["TestPlanStep_name"]);
                crprobe_step.TemperatureCtrlType = (MeasurementSystemSourceType) Convert.ToInt32(row["Temperature_source"]);
                crprobe_step.PressureCtrlType = (MeasurementSystemSourceType) Convert.ToInt32(row["Pressure_source"]);
                testPlanSteps.Add(crprobe_step);
            }

            // This pass runs only after all rows are read, so each step can see the step that
            // follows it.
            for (int i = 0; i < testPlanSteps.Count; i++)
            {
                // Matching depends on the exact name "Cool Down". The step copies the next step's
                // values as read from the database, because the loop reaches that next step only
                // later. A Cool Down step at the end of the list is left unchanged.
                if (testPlanSteps[i] is CrTestPlanStepPrepare prepareStep && prepareStep.StepName == "Cool Down")
                {
                    // Ensure we're not trying to access beyond the collection bounds
                    if (i < testPlanSteps.Count - 1)
                    {
                        // Transfer settings from step+1 to the current Prepare Step
                        testPlanSteps[i].TemperatureSetpoint = testPlanSteps[i + 1].TemperatureSetpoint;
                        testPlanSteps[i].PressureSetpoint = testPlanSteps[i + 1].PressureSetpoint;
                        testPlanSteps[i].FlowMeterSetpoint = testPlanSteps[i + 1].FlowMeterSetpoint;
                        testPlanSteps[i].PumpSetpoint = testPlanSteps[i + 1].PumpSetpoint;
                        testPlanSteps[i].TempMeasure = testPlanSteps[i + 1].TempMeasure;
                        testPlanSteps[i].FlowRateMeasure = testPlanSteps[i + 1].FlowRateMeasure;
                    }
                }
            }

            // Steps and the caller receive the same list instance.
            Steps = testPlanSteps;
            return testPlanSteps;
        }

        /// <summary>
        /// Handles updates to the correction reference and configuration changes.
        /// </summary>
        protected override void UpdateCorrectionReference(object sender, EventArgs e)
        {
        }
    }
}
