/*
 * Loads the Bosch test plan's steps from one database table. It maps each row's code to a concrete
 * step class, copies the row's id, code, name and enabled flag onto the step, and hooks the step's
 * correction event to the plan. UpdateCorrectionReference logs each time it is raised before
 * running the base handling.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// 博世测试计划，从数据库读取测试步骤。
    /// </summary>
    public class CrTestPlanBosch : CrTestPlan
    {
        public CrTestPlanBosch()
        {
            Name = "TestPlanName";
        }

        /// <inheritdoc/>
        public async override Task<List<CrTestPlanStep> > GetTestPlanSteps()
        {
            // Each row becomes one step, and steps are appended to the existing Steps list
            // in table order (a new list when the plan has none yet).
            Steps ??= new List<CrTestPlanStep>();
            // Rows are sorted by Kunststoffhouder, so that column, not IMA_ID, sets the order of
            // the appended steps.
            DataTable testPlanDataTable = await GetSQLSelectResult("SELECT * FROM TestPlan1 ORDER BY Kunststoffhouder");
            foreach (DataRow testPlanRow in testPlanDataTable.Rows)
            {
                CrTestPlanStep newStep;
                // Any unmatched code, including a null one, falls to the default branch and yields
                // a CrTestPlanStepException, so the loop never leaves newStep unassigned.
                switch (testPlanRow.Field<string>("IMA_Code"))
                {
                    case "Prepare":
                        newStep = new CrTestPlanStepPrepare();
                        break;
                    case "Reset":
                        newStep = new CrTestPlanStepReset();
                        break;
                    case "HV":
                        newStep = new CrTestPlanStepBoschHV();
                        break;
                    case "PT":
                        newStep = new CrTestPlanStep();
                        break;
                    case "RM":
                        newStep = new CrTestPlanStepReload();
                        break;
                    case "ISA":
                        newStep = new CrTestPlanStepBoschISA();
  
                        break;
                    case "DVD_LEAK":
                        newStep = new CrTestPlanStepDelay();
                        break;
                    case "PSAU":
                        newStep = new BoschUIS.CrTestPlanStepBoschUIS();
                        break;
                    case "Retrieve":
                        newStep = new CrTestPlanStepRetrieve();
                        break;
                    default:
                        newStep = new CrTestPlanStepException();
                        break;
                }
                // IMA_ID is read as a float and cast to uint, which drops any fraction: 3.7
                // becomes SortId 3. Field<float> throws if the value is null.
                newStep.SortId = (uint)testPlanRow.Field<float>("IMA_ID");
                newStep.Name = testPlanRow.Field<string>("IMA_Code");
                newStep.Description = testPlanRow.Field<string>("IMA_Name");
                newStep.IsEnabled = testPlanRow.Field<bool>("IMA_IsEnabled");                
                // Each step raises this event into the plan's override below, so a correction
                // change is logged and then passed on to the base plan.
                newStep.UpdateCorrectionReference += UpdateCorrectionReference;
                Steps.Add(newStep);
            }   
            
            return Steps;
        }

        /// <summary>
        /// 补偿改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void UpdateCorrectionReference(object sender, EventArgs e)
        {
            ErrorLogger.Log("UpdateCorrectionReference");
            base.UpdateCorrectionReference(sender, e);
        }

        /// <summary>
        /// Returns the base class's step list in place of the database-driven one above.
        /// </summary>
        private async Task<List<CrTestPlanStep> > GetTestPlanStepsUis()
        {
            return await base.GetTestPlanSteps();
        }

        public int AscConnection { get; set; }
    }
}
