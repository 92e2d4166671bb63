/*
 * Builds the steps of an HEUI test plan from the rows selected for this plan's Id, one step per
 * row. Null values in the readings are handled by GetDoubleFromNull. The four pressure readings
 * decide each step's class and its measured and controlled flags. The list is cached in Steps, so
 * later calls skip the query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    public class CrTestPlanHEUI : CrTestPlan
    {
        public string Origin { get; set; }
        public List<string> InjectorsList { get; set; }

        public CrTestPlanHEUI()
        {
            this.TestPlansTableName = "TESTPLAN_TABLE_NAME";
        }

        // ------------------------------------------------------------------
        // GetTestPlanSteps
        // ------------------------------------------------------------------
        public override async Task<List<CrTestPlanStep>> GetTestPlanSteps()
        {
            if (this.Steps != null)
                return this.Steps;

            List<CrTestPlanStep> steps = new List<CrTestPlanStep>();
            DataTable dtHEUI = await this.GetSQLSelectResult(
                "STEPS_QUERY_PART_1" + this.TestPlansTableName + "STEPS_QUERY_PART_2" + this.Id + "STEPS_QUERY_PART_3");

            foreach (DataRow dr in dtHEUI.Rows)
            {
                double ipBar      = GetDoubleFromNull(dr["IP_BAR"]);
                double fcBarUmin  = GetDoubleFromNull(dr["FC_BAR_UMIN"]);
                double espBar     = GetDoubleFromNull(dr["ESP_BAR"]);
                double txBar      = GetDoubleFromNull(dr["TX_BAR"]);
                string rpmStr     = Convert.ToString(dr["TEMP_Value"]);

                // A row becomes a main-injection step only if its four pressures sum above zero
                // and its TEMP_Value is not "1061"; for example, all pressures at 0 give a plain
                // step whatever TEMP_Value holds.
                bool isMain = (ipBar + fcBarUmin + espBar + txBar > 0) && (rpmStr != "1061");
                CrTestPlanStep tpStep = isMain ? new CrTestPlanStepMainInjection() : new CrTestPlanStep();

                tpStep.MainPressure        = ipBar;
                tpStep.FuelPressureAdvance = fcBarUmin;
                tpStep.EnginespeedPressure = espBar;
                tpStep.ControlPressure     = txBar;

                // A step with only TX_BAR positive is controlled but not measured.
                tpStep.IsMeasured   = (ipBar > 0 || fcBarUmin > 0);
                tpStep.IsControlled = (espBar > 0 || txBar > 0);

                tpStep.DelayBefore          = GetIntFromNull(dr["Delay_Before"]);
                tpStep.MeasuringProzess     = GetIntFromNull(dr["MeasuringProzess"]);
                tpStep.TestTyp              = GetIntFromNull(dr["TEST_Typ"]);
                // Every row gets one repetition, and its TEMP_Value text fills both Temp_Value and
                // Description.
                tpStep.Repetitions          = 1;
                tpStep.Temp_Value           = rpmStr;
                tpStep.Description          = rpmStr;

                steps.Add(tpStep);
            }
            // The list is cached even when no rows matched.
            this.Steps = steps;
            return steps;
        }
    }
}
