/*
 * Loads this plan's steps from the database on the first request and caches them in TestPlanSteps.
 * For each row, it takes a reference step or a plain step object from the shared factory. It then
 * copies the flowmeter start-frequency settings and the general step fields onto that object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans {
    public class PrTestplanPetrolVDO : CrTestPlan {
        public PrTestplanPetrolVDO() {
            InjToCheck = "0";
        }

        public override async Task<List<CrTestPlanStep>> GetTestPlanSteps() {
            // The cached list is returned as is, so later database changes are not picked up by
            // this plan object.
            if (TestPlanSteps != null)
            {
                return TestPlanSteps;
            }
            DataTable groupPlanStepData = await Database.DBAdapter.Execute(SqlString.TestplanSteps_VDO(TestplanID));
            var newSteps = new List<CrTestPlanStep>();

            foreach (DataRow Stepdata in groupPlanStepData.Rows)
            {
                double startFreq_A = Convert.ToDouble(Stepdata["StartFrequency_A"]);
                double startFreq_B = Convert.ToDouble(Stepdata["StartFrequency_B"]);
                double StartFreq_NofStableBounces = Convert.ToDouble(Stepdata["StartFreq_NofStableBounces"]);
                double StartFreqToCheck = Convert.ToDouble(Stepdata["StartFreqToCheck"]);
                string Calibration_Properties = Convert.ToString(Stepdata["CalibrationProperties"]);
                // A row is a reference step when its four start-frequency values sum above zero
                // and its calibration text is not "21". For example, A=0, B=0, bounces=3 and
                // check=0 sum to 3, so the row becomes a reference step unless its text is "21".
                bool isReferenceSteptype = startFreq_A + startFreq_B + StartFreq_NofStableBounces + StartFreqToCheck > 0 &&
                    Calibration_Properties != "21";
                CrTestPlanStep newStep;
                if (isReferenceSteptype)
                {
                    newStep = DorravikObjectFactory.Instance.GetNewTestPlanStepReference();
                }
                else
                {
                    newStep = DorravikObjectFactory.Instance.GetNewTestPlanStep();
                }

                // flowmeter frequency parameters
                newStep.startFreq_A = startFreq_A;
                newStep.startFreq_B = startFreq_B;
                newStep.StartFreq_NofStableBounces = StartFreq_NofStableBounces;
                newStep.StartFreqToCheck = StartFreqToCheck;
                // Only the A and B frequencies turn the start-frequency check on; bounce and check
                // counts alone do not.
                newStep.CheckStartFreq = startFreq_A > 0 || startFreq_B > 0;

                // general parameters
                newStep.StepId = Convert.ToUInt32(Stepdata["IdPrStepInTestplan"]);
                newStep.StepType = Calibration_Properties;
                newStep.ST_nom = Convert.ToInt32(Stepdata["ST_nom"]);
                newStep.Description = Calibration_Properties;
                newStep.ProgramCal = false;
                // StepType and Description hold the raw calibration text, but this numeric field
                // is set to 1 for every step.
                newStep.CalibrationProperties = 1;
                newStep.TargetFlow = Convert.ToInt32(Stepdata["TargetFlow"]);

                newSteps.Add(newStep);
            }
            TestPlanSteps = newSteps;
            return newSteps;
        }

    }
}
