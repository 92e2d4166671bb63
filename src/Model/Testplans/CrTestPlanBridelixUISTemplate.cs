/*
 * Turns the rows of a SQL select, keyed by the template and TestplanID, into an ordered list of
 * test plan steps. Each row becomes either a UIS measure step or a UIS prepare step, depending on
 * its start time, and then gets the fields both kinds share. A second pass lets some prepare steps
 * take their timing from the step after them. The finished list is stored in Steps and also
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    public class CrTestPlanBridelixUISTemplate : CrTestPlan
    {
        public uint TestplanID;

        public string Template { get; set; }
        public CrTestPlanBridelixUISTemplate()
        {
            Name = "Bridelix UIS Template";
        }

        public async override Task<List<CrTestPlanStep>> GetTestPlanSteps()
        {
            CrTestPlanBridelixUISTemplate _ = this;
            string q;
            // The query is the template and the ID wrapped in '#' marks: Template "A" with
            // TestplanID 7 gives "#A#7#".
            q = "#" + _.Template + "#" + TestplanID.ToString() + "#";
            System.Data.DataTable dataTable;
            dataTable = await GetSQLSelectResult(q);
            List<CrTestPlanStep> list;
            list = new List<CrTestPlanStep>();
            System.Collections.IEnumerator enumerator_;
            enumerator_ = dataTable.Rows.GetEnumerator();
            try
            {
                while (enumerator_.MoveNext())
                {
                    System.Data.DataRow row;
                    row = (System.Data.DataRow)enumerator_.Current;
                    double num;
                    double voltageLowLimit;
                    double voltageHighLimit;
                    CrTestPlanStep testplanStepStart;
                    num = GetDoubleFromNull(row["t_start"]);
                    voltageLowLimit = GetDoubleFromNull(row["VoltageLowLimit"]);
                    voltageHighLimit = GetDoubleFromNull(row["VoltageHighLimit"]);
                    // A row whose t_start is above zero becomes a measure step. Zero or a negative
                    // value gives a prepare step that carries only the voltage limits.
                    if (num > 0.0)
                    {
                        CrTestPlanStepMeasureUIS testplanStepMeasure;
                        testplanStepMeasure = new CrTestPlanStepMeasureUIS();
                        testplanStepMeasure.T_Start = num;
                        testplanStepMeasure.T_Target = GetDoubleFromNull(row["t_target"]);
                        testplanStepMeasure.Activated = num > 0.0;
                        // On a measure step the row's high limit becomes NominalVoltage and its
                        // low limit becomes LowVoltage.
                        testplanStepMeasure.NominalVoltage = voltageHighLimit;
                        testplanStepMeasure.LowVoltage = voltageLowLimit;
                        testplanStepStart = testplanStepMeasure;
                    }
                    else
                    {
                        CrTestPlanStepPrepare testplanStepPrepare;
                        testplanStepPrepare = new CrTestPlanStepPrepareUIS();
                        ((CrTestPlanStepPrepareUIS)testplanStepPrepare).VoltageLowLimit = voltageLowLimit;
                        ((CrTestPlanStepPrepareUIS)testplanStepPrepare).VoltageHighLimit = voltageHighLimit;
                        testplanStepStart = testplanStepPrepare;
                    }

                    // Every step gets a fixed Duration of 5, whatever its kind or row.
                    testplanStepStart.Duration = 5;
                    testplanStepStart.Channel = GetIntFromNull(row["MeasureChannel"]);
                    testplanStepStart.Description = Convert.ToString(row["info"]);
                    testplanStepStart.ElTaskId = (uint)GetIntFromNull(row["ElTaskId"]);
                    list.Add(testplanStepStart);
                    testplanStepStart = null;
                }
            }
            finally
            {
                // The row enumerator is disposed in the finally block only when it implements
                // IDisposable.
                if (enumerator_ is System.IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }

            int num2;
            num2 = 0;
            // num2 tracks the index of the current step, so the loop can read the step that
            // follows it.
            using (List<CrTestPlanStep>.Enumerator enumerator2 = list.GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    CrTestPlanStep step;
                    step = enumerator2.Current;
                    // Only prepare steps whose Description is exactly "$KONENTLADEN" copy T_Start,
                    // T_Target and Activated from the next step.
                    if (step is CrTestPlanStepPrepare && step.Description.Equals("$KONENTLADEN"))
                    {
                        // The last step has no successor, so it keeps its own values. In a list of
                        // 3, a match at index 2 is left unchanged.
                        if (num2 < list.Count - 1)
                        {
                            step.T_Start = list[num2 + 1].T_Start;
                            step.T_Target = list[num2 + 1].T_Target;
                            step.Activated = list[num2 + 1].Activated;
                        }
                    }

                    num2++;
                }
            }

            // The list is stored in Steps before it is returned, so the object holds the same list
            // the caller receives.
            Steps = list;
            return list;
        }

        protected override void UpdateCorrectionReference(object sender, EventArgs e)
        {
            // Logs an error on each call, then still runs the base implementation.
            ErrorLogger.LogError("Not yet implemented!");
            base.UpdateCorrectionReference(sender, e);
        }
    }
}
