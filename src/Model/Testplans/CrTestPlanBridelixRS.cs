/*
 * Reads the plan from the Spec$ sheet of FileName and turns each row into six steps in a fixed
 * order: INI, NCV drive, measurement, OP drive, measurement and CL drive. A single FIN step closes
 * the whole list. When the file cannot be opened exclusively, a copy under the temp folder is read
 * instead. Each row's injector code is appended to InjectorsList. Nothing is cached, so every call
 * reads the sheet again, and a sheet with no rows yields only the FIN step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// Test plan for the other Bridelix family: every plan row expands into a fixed six-step phase
    /// sequence, and the row's injector code is recorded.
    /// </summary>
    public class CrTestPlanBridelixRS : CrTestPlan
    {
        /// <summary>
        /// This list gains one entry per row on every call and is never cleared here.
        /// </summary>
        private List<string> injectorsList;

        public CrTestPlanBridelixRS() : base()
        {
            InjectorType = StringTable.Get(15263);
        }

        public string FileName { get; set; }

        /// <summary>
        /// Whether the plan's Excel file is opened by another program; it is then read from its
        /// backup copy.
        /// </summary>
        private bool IsFileLocked(out Exception error)
        {
            error = null;
            try
            {
                // FileShare.None makes the open fail while any other handle is open. A missing
                // file also raises an IOException subtype, so it counts as locked too.
                using (File.Open(FileName, FileMode.Open, FileAccess.Read, FileShare.None)) { }
                return false;
            }
            catch (IOException ex)
            {
                error = ex;
                return true;
            }
        }

        /// <summary>
        /// An empty cell becomes 0, so the numeric reads give 0.0 and the string reads give "0".
        /// </summary>
        private static object val(object cell) => cell is DBNull ? 0 : cell;

        public List<string> InjectorsList { 
            get => injectorsList;
            set => injectorsList = value;
        }

        public override async Task<List<CrTestPlanStep>> GetTestPlanSteps()
        {
            // Without a file name, the result is null rather than an empty list.
            if (FileName == null)
                return null;

            double step1Duration = 0;
            double step1DelayTime = 0;

            double step2Duration = 0;
            double step2DelayTime = 0;
            double flowStart = 0;
            double flowEnd = 0;

            double step3Duration = 0;
            double step3DelayTime = 0;

            string injectorCode;
            string stepSkippingEnabled;
            bool loggingEnabled;

            List<CrTestPlanStep> testSteps = new List<CrTestPlanStep>();

            DataTable dataTable;



            if (!this.IsFileLocked(out _))
            {
                dataTable = await Task.Run(() => JetConnection.GetDataTable(FileName, "Spec$"));
            }
            else
            {
                // The copy is looked for at temp/cascade_backup/InjectorType/FileName.
                string tempSourcePath = Path.Combine(Path.GetTempPath(),
                                                     "cascade_backup",
                                                     this.InjectorType,
                                                     FileName);

                DataTable dataTableLocked;
                // This branch reads synchronously, while the unlocked branch runs the read on a
                // worker task.
                dataTableLocked = JetConnection.GetDataTable(tempSourcePath, "Spec$");

                dataTable = dataTableLocked.Copy();

                dataTableLocked = null;
            }

            foreach (DataRow row in dataTable.Rows)
            {
                injectorCode = Convert.ToString(val(row[nameof(CrTestPlanStep.InjectorType)]));
                injectorsList.Add(injectorCode);

                stepSkippingEnabled = Convert.ToString(row["Step skipping enabled"]);

                step1Duration = Convert.ToDouble(val(row[nameof(CrTestPlanStep.SHB_Opening_Time_Final)]));
                step1DelayTime = Convert.ToDouble(val(row[nameof(CrTestPlanStep.GPIO_Delay)]));

                step2Duration = Convert.ToDouble(val(row[nameof(CrTestPlanStep.Step2Duration)]));
                step2DelayTime = Convert.ToDouble(val(row[nameof(CrTestPlanStep.Step2DelayTime)]));

                    // Flow columns are in thousandths, so 1500 becomes 1.5. A zero or empty start
                    // flow turns measurement and TipStart off for this row.
                    flowStart = Convert.ToDouble(val(row[nameof(CrTestPlanStep.ff_from)])) / 1000.0;
                    flowEnd = Convert.ToDouble(val(row[nameof(CrTestPlanStep.ff_to)])) / 1000.0;

                step3Duration = Convert.ToDouble(val(row[nameof(CrTestPlanStep.Step3Duration)]));
                step3DelayTime = Convert.ToDouble(val(row[nameof(CrTestPlanStep.MeasurementDelay)]));

                // Only a cell reading exactly "1" enables logging. A failed parse leaves 0, which
                // disables it.
                int.TryParse(Convert.ToString(val(row[nameof(CrTestPlanStepMeasure.LogginEnabled)])), out int loggingEnabledValue);

                loggingEnabled = loggingEnabledValue == 1;

                testSteps.Add(new CrTestPlanStep()
                {
                    StepType = CrPowerStepType.INI.ToString(),
                    Duration = 0,
                    StepStabilization = 1
                });

                // Duration is the opening time plus the delay, truncated. For example, 3.6 + 1.5
                // gives 5, while stabilization takes the truncated delay, 1.
                testSteps.Add(new CrTestPlanStep()
                {
                    StepType = ((CrPowerStepType)Enum.Parse(typeof(CrPowerStepType), CrPowerStepType.NCV.ToString())).ToString(),
                    Duration = (int)(step1Duration + step1DelayTime),
                    DriveState = 7,
                    GPIOMap = 250,
                    StepStabilization = (int)step1DelayTime
                });

                // Step skipping is enabled only when that column's value equals 1.
                testSteps.Add(new CrTestPlanStepMeasure()
                {
                    StartTime = 0,
                    EndTime = 0,
                    TipStart = flowStart > 0,
                    StartFlow = flowStart,
                    EndFlow = flowEnd,
                    MeasurementEnabled = flowStart > 0,
                    LogginEnabled = loggingEnabled,
                    StepSkippingEnabled = (Convert.ToDouble(row[nameof(CrTestPlanStepMeasure.StepSkippingEnabled)]) == 1)
                });


                testSteps.Add(new CrTestPlanStep()
                {
                    StepType = CrPowerStepType.OP.ToString(),
                    Duration = (int)(step2Duration + step2DelayTime),
                    DriveState = 7,
                    GPIOMap = 251,
                    StepStabilization = (int)step2DelayTime
                });

                // This step matches the first measurement except that TipStart keeps its default.
                testSteps.Add(new CrTestPlanStepMeasure()
                {
                    StartTime = 0,
                    EndTime = 0,
                    StartFlow = flowStart,
                    EndFlow = flowEnd,
                    MeasurementEnabled = flowStart > 0,
                    LogginEnabled = loggingEnabled,
                    StepSkippingEnabled = (Convert.ToDouble(row[nameof(CrTestPlanStepMeasure.StepSkippingEnabled)]) == 1)
                });

                // The closing drive uses drive state 3, where the earlier drives use 7.
                testSteps.Add(new CrTestPlanStep()
                {
                    StepType = CrPowerStepType.CL.ToString(),
                    Duration = (int)(step3Duration + step3DelayTime),
                    DriveState = 3,
                    GPIOMap = 252,
                    StepStabilization = (int)step3DelayTime
                });
            }

            // FIN is added once, after all rows, rather than once per row.
            testSteps.Add(new CrTestPlanStep()
            {
                StepType = CrPowerStepType.FIN.ToString(),
                Duration = 0,
                StepStabilization = 1
            });

            return testSteps;
        }
    }
}
