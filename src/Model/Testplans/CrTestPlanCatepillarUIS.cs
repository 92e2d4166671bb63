/*
 * Loads the steps of a Catepillar UIS plan from the step table, filtered by the plan's Id, and
 * turns each row into a measure step or a prepare step. A second pass gives each prepare step
 * whose description contains "FuelC" the limits and default flags of the step right after it. The
 * finished list is stored in Steps and also returned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    public class CrTestPlanCatepillarUIS : CrTestPlan
    {
        public UInt32 TestplanID = 0;

        public CrTestPlanCatepillarUIS()
        {
            this.Name = "Catepillar UIS";
            // The factory table that holds the steps of each plan.
            this.TestPlansTableName = "Testplan_Step";
        }

        public override async Task<List<CrTestPlanStep>> GetTestPlanSteps()
        {
            List<CrTestPlanStep> stepReturnList = new List<CrTestPlanStep>();
            string query = "SELECT TESTPLAN_STEP_ID AS StepID, DATA_TYPE AS StepType, DESCRIPTION AS StepDescription,"
            + " MIN_ANALOG AS AnalogMin, MAX_ANALOG AS AnalogMax, MIN_ANALOG_2 AS AnalogMat2Min, MAX_ANALOG_2 AS AnalogMat2Max,"
            + " MIN_COMPENSATION AS CompensationMin, MAX_COMPENSATION AS CompensationMax,"
            + " STEP_SUBTYPE AS SubType FROM " + this.TestPlansTableName + " WHERE TESTPLAN_ID = " + this.Id + ";";
    		DataTable stepTable = await GetSQLSelectResult(query);
    		foreach (System.Data.DataRow row_step in stepTable.Rows) {
    			double tempmin = Convert.ToDouble(row_step["AnalogMin"]);
    			// tempmax holds the CompensationMin column, not a measurement maximum.
    			double tempmax = Convert.ToDouble(row_step["CompensationMin"]);
    			double temp2min = Convert.ToDouble(row_step["AnalogMat2Min"]);
    			double temp2max = Convert.ToDouble(row_step["AnalogMat2Max"]);
    			CrTestPlanStep step;
    			// A row becomes a measure step when AnalogMin or CompensationMin is above zero.
    			// For example, AnalogMin 0 and CompensationMin 1.5 give a measure step with
    			// UseDefaultMeasurement false and UseDefaultCompensation true. Rows with both at
    			// or below zero become prepare steps, which keep only the second-set limits.
    			if (tempmin > 0.0 || tempmax > 0.0) {
    				CrTestPlanStepMeasureUIS step2;
    				step = (step2 = new CrTestPlanStepMeasureUIS());
    				step2.MeasurementMin = tempmin;
    				step2.MeasurementMax = Convert.ToDouble(row_step["AnalogMax"]);
    				step2.CompensationMin = tempmax;
    				step2.CompensationMax = Convert.ToDouble(row_step["CompensationMax"]);
    				step2.UseDefaultMeasurement = tempmin > 0.0;
    				step2.UseDefaultCompensation = tempmax > 0.0;
    				step2.MeasurementMat2Min = temp2min;
    				step2.MeasurementMat2Max = temp2max;
    			} else {
    				CrTestPlanStepPrepareUIS step3;
    				step = (step3 = new CrTestPlanStepPrepareUIS());
    				step3.MeasurementMat2Min = temp2min;
    				step3.MeasurementMat2Max = temp2max;
    			}
    			// Every step gets the same Position value, whatever its row.
    			step.Position = 5;
    			step.Type = Convert.ToInt32(row_step["StepType"]);
    			step.Description = Convert.ToString(row_step["StepDescription"]);
    			step.Id = Convert.ToInt32(row_step["StepID"]);
    			stepReturnList.Add(step);
    		}
    		// i follows the foreach position so the step after the current one can be read by
    		// index.
    		int i = 0;
    		foreach (CrTestPlanStep prepareStep in stepReturnList) {
    			// The i < Count - 1 check stops the last step from reading past the end, so a
    			// "FuelC" prepare step in last place keeps its own values.
    			if (prepareStep is CrTestPlanStepPrepare && prepareStep.Description.Contains("FuelC") && i < stepReturnList.Count - 1) {
    				prepareStep.MeasurementMin = stepReturnList[i + 1].MeasurementMin;
    				prepareStep.MeasurementMax = stepReturnList[i + 1].MeasurementMax;
    				prepareStep.CompensationMin = stepReturnList[i + 1].CompensationMin;
    				prepareStep.CompensationMax = stepReturnList[i + 1].CompensationMax;
    				prepareStep.UseDefaultMeasurement = stepReturnList[i + 1].UseDefaultMeasurement;
    				prepareStep.UseDefaultCompensation = stepReturnList[i + 1].UseDefaultCompensation;
    			}
    			i += 1;
    		}
            this.Steps = stepReturnList;
            return stepReturnList;
        }

        protected override void UpdateCorrectionReference(object sender, EventArgs e)
        {
            // Logs the event before handing it on to the base class's handling.
            ErrorLogger.Log("Update correction reference");
            base.UpdateCorrectionReference(sender, e);
        }


    }
}
