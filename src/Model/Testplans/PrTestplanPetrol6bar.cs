/*
 * Fetches and caches the steps of one test plan, matching Teststeps rows on the plan's name and
 * unique id. Each row is copied field by field into a step that takes the plan's TestPlanType. A
 * row whose four timing values add up to zero, or whose name is "dummy" in any case, becomes a
 * CrTestPlanStepCommand rather than a PrTestPlanStepPetrol6bar.
 */
using System.Data;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    public class PrTestplanPetrol6bar : CrTestPlan
    {
        public PrTestplanPetrol6bar()
        {

        }

        public override async Task<List<CrTestPlanStep>> GetTestPlanSteps()
        {
            if (Steps != null)
            {
                return Steps;
            }

            DataTable testplans = null;
            testplans = await GetSQLSelectResult("SELECT TS_ID AS Id, Step_Name as Name, LS AS LoopSeconds, LW AS LoopWait, LR AS LoopCount, " +
                " B_energised AS EnergizeState, B_ontime AS EnergizedDuration, B_deontime AS DeenergizedDuration, Info FROM Teststeps WHERE Testplan = '" + Name?.Replace("'", "''")
                + "' AND Testplan_UniqueID = " + this.Id);

            var type = this.TestPlanType;

            List<CrTestPlanStep> trlist = new List<CrTestPlanStep>();
            foreach (DataRow row in testplans.Rows)
            {
                // For example, LoopSeconds 2 with the rest 0 gives a sum of 2 > 0, so the step is
                // enabled, while a row named "Dummy" is disabled whatever its timings.
                bool isEnabled = (double)row["LoopSeconds"] + (double)row["LoopWait"] + (double)row["EnergizedDuration"]
                    + (double)row["DeenergizedDuration"] > 0.0 && (((string)row["Name"]).ToLower() != "dummy");

                CrTestPlanStep step = isEnabled ? new PrTestPlanStepPetrol6bar() : new CrTestPlanStepCommand();
                step.Id = (int)(long)row["Id"];
                step.Name = (string)row["Name"];
                step.LoopSeconds = (double)row["LoopSeconds"];
                step.LoopWait = (double)row["LoopWait"];
                step.LoopCount = (long)row["LoopCount"];
                step.EnergizeState = (bool)row["EnergizeState"];
                step.EnergizedDurationTime = (double)row["EnergizedDuration"];
                step.DeenergizedDurationTime = (double)row["DeenergizedDuration"];
                // Unlike the hard casts above, "as" yields null when Info holds a non-string such
                // as DBNull.
                step.StepInfo = row["Info"] as string;
                step.TestPlanType = type;
                trlist.Add(step);
            }
            // Storing the list means later calls return these same step objects.
            Steps = trlist;
            return trlist;
        }
    }
}
