/*
 * Builds and caches the step list for one injector family. The base class's steps come first,
 * followed by one step per row of a database query keyed by InjectorType and Id. Rows with logging
 * enabled become measurement steps whose flow is the row's step offset divided by 1000, and all
 * other rows become plain steps. The first call fills Steps, and later calls return that same
 * list, so stored rows that change afterwards are not read again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// Test plan for one Bridelix injector family whose extra steps come from stored plan rows and
    /// are appended after the base class's steps, with the combined list cached in Steps.
    /// </summary>
    public class CrTestPlanBridelixC3I : CrTestPlanBridelix
    {
        public CrTestPlanBridelixC3I() : base()
        {
            InjectorType = StringTable.Get(14935);
            StepSkippingSupported = true;
        }

        public override async Task<List<CrTestPlanStep>> GetTestPlanSteps()
        {
            // A cached list is handed back as is, without another query.
            if (Steps != null)
                return Steps;

            List<CrTestPlanStep> testSteps = new List<CrTestPlanStep>();

            // Base steps go first, so rows from the query are appended after them.
            testSteps = await base.GetTestPlanSteps();

            DataTable dataTable;
            dataTable = await this.GetSQLSelectResult(StringTable.Get(3231) + InjectorType
                                                 + StringTable.Get(3321) + Id.ToString()
                                                 + StringTable.Get(3705));

            foreach (DataRow row in dataTable.Rows)
            {
                CrTestPlanStep step;
                bool measurementRow = Convert.ToBoolean(row["Logging_Enabled"].ToString());
                string actionType = row["Action"].ToString();

                if (measurementRow)
                {
                    // The offset is stored in thousandths, so 2500 becomes a flow of 2.5 for both
                    // StartFlow and EndFlow.
                    double stepOffset = Convert.ToDouble(row["Step_Offset"]);

                    CrTestPlanStepMeasure measureStep = new CrTestPlanStepMeasure()
                    {
                        StartTime = 0,
                        EndTime = 0,
                        StartFlow = stepOffset / 1000,
                        EndFlow = stepOffset / 1000
                    };
                    step = measureStep;
                    measureStep.MeasurementEnabled = !actionType.Contains("Measurement") && !actionType.Contains("Flow measurement");
                    // For the action "Measure", logging is off while step skipping and measurement
                    // skipping are on; for any other action, logging is on and both skipping flags
                    // are off.
                    measureStep.LogginEnabled = actionType != "Measure";
                    measureStep.StepSkippingEnabled = actionType == "Measure";
                    measureStep.SkipMeasurement = actionType == "Measure";
                    measureStep.TipStart = stepOffset > 0;
                }
                else
                {
                    step = new CrTestPlanStep();
                    step.StepSkippingEnabled = false;
                }

                step.Duration = Convert.ToInt32(row["Optimization_End"]);
                // The dead time is read as a double and truncated, so 2.7 gives a stabilization of
                // 2.
                step.StepStabilization = (int)Convert.ToDouble(row["Step_Deadtime"]);

                // Skipping is cleared unless an earlier step in the list, from the base steps or
                // from a previous row, has the same runtime type. The first measurement step
                // therefore loses skipping when the base list holds none.
                if (!testSteps.Any(c => c.GetType() == step.GetType()))
                    step.StepSkippingEnabled = false;

                step.GPIOMap = Convert.ToInt32(row["GPIO_MAP"]);
                step.DriveState = Convert.ToInt32(row["Channel_No"]);
                step.Description = actionType;

                testSteps.Add(step);
            }

            Steps = testSteps;

            return testSteps;
        }

        public bool StepSkippingSupported { get; set; }
    }
}
