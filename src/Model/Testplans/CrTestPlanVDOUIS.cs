/*
 * Loads and caches the ordered steps of a UIS test plan. GetTestPlanSteps runs one joined query on
 * the step table, filtered by plan type and TestplanID, and turns each row into a measure step or
 * a prepare step. It then copies flow and measurement settings into some prepare steps from the
 * step that follows them, and stores the result in Steps so that later calls skip the query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    public class CrTestPlanVDOUIS : CrTestPlan
    {
        public uint TestplanID;
        public CrTestPlanVDOUIS() : base()
        {
        }

        public override async Task<List<CrTestPlanStep>> GetTestPlanSteps()
        {
            List<CrTestPlanStep> result = Steps;
            // A null Steps means the steps are not loaded yet, and an empty list is cached like
            // any other.
            if (result != null)
                return result;

            result = new List<CrTestPlanStep>();

            // The left joins add the assembly group name and the preparation bench name under
            // aliases while keeping steps that have no match, and ordering by step number fixes
            // the list order that the forward copy below depends on.
            string query = $"SELECT S.*, A.{Properties.Resources.TableAssemblyGroupsNameColumn} AS {Properties.Resources.PreparationVDO.VDOAssemblyGroup}, B.{Properties.Resources.TableBenchesNameColumn} AS {Properties.Resources.PreparationVDO.VDOPreparationStandName} FROM {Properties.Resources.TableTestplanSteps} S" +
                                $" LEFT JOIN {Properties.Resources.TableAssemblyGroups} A ON S.{Properties.Resources.TableTestplanStepsAssemblyGroupType} = A.{Properties.Resources.TableAssemblyGroupsTypeColumn}" +
                                $" LEFT JOIN {Properties.Resources.TableBenches} B ON S.{Properties.Resources.TableTestplanStepsPreparationStandColumn} = B.{Properties.Resources.TableBenchesTypeColumn}" +
                                $" WHERE S.{Properties.Resources.TableTestplanStepsTestplanType} = '{TestPlanType.ToString()}' AND S.{Properties.Resources.TableTestplanStepsTestplanID} = {TestplanID}" +
                                $" ORDER BY S.{Properties.Resources.TableTestplanStepsStepNumberColumn}";
            DataTable table = await GetSQLSelectResult(query);
            DataTable flowsTable = table;
            foreach (DataRow row in flowsTable.Rows)
            {
                double flowWithoutInjectValue = Convert.ToDouble(row[Properties.Resources.TableTestplanStepsFlowQBaseline]);
                double measureValue = Convert.ToDouble(row[Properties.Resources.TableTestplanStepsMeasureColumn]);
                double forwardFlowValue = Convert.ToDouble(row[Properties.Resources.TableTestplanStepsForwardFlow]);
                double minimalFlowValue = Convert.ToDouble(row[Properties.Resources.TableTestplanStepsMinimalFlow]);
                CrTestPlanStep step;
                // For example, flow 0 and measure 2.5 give a measure step with StepFlowName false
                // and MeasureName true. When both are zero, the row gives a prepare step that
                // holds only the forward and minimal flows.
                if (flowWithoutInjectValue > 0 || measureValue > 0)
                {
                    step = new CrTestPlanStepMeasureUIS
                    {
                        Flow = flowWithoutInjectValue,
                        ControlGasPressure = Convert.ToDouble(row[Properties.Resources.TableTestplanStepsControlGasPressure]),
                        Measure = measureValue,
                        VTram = Convert.ToDouble(row[Properties.Resources.TableTestplanStepsVTram]),
                        StepFlowName = flowWithoutInjectValue > 0,
                        MeasureName = measureValue > 0,
                        Measure1 = forwardFlowValue,
                        Measure2 = minimalFlowValue
                    };
                }
                else
                {
                    step = new CrTestPlanStepPrepareUIS
                    {
                        Low1 = forwardFlowValue,
                        Low2 = minimalFlowValue,
                    };
                }
                // Stabilization is fixed at 5 for every step, whatever the row holds.
                step.StepStabilization = 5;
                step.Number = Convert.ToInt32(row[Properties.Resources.TableTestplanStepsStepNumberColumn]);
                step.StepActiveInjector = (uint)Convert.ToInt32(row[Properties.Resources.TableTestplanStepsInjectorColumn]);
                step.StepRadioButtonsInjectorsLName = Convert.ToString(row[Properties.Resources.TableTestplanStepsInjectorsRButtonsColumn]);
                result.Add(step);
            }
            // The loop stops before the last step, so each checked step has a successor. A
            // CrTestPlanStepPrepare step whose injector radio-button value equals the localized No
            // takes its flow, pressure, measure, VTram and name flags from the next step in
            // step-number order.
            for (int i = 0; i < result.Count - 1; i++)
            {
                if (result[i] is CrTestPlanStepPrepare && Convert.ToString(result[i].StepRadioButtonsInjectorsLName) == Properties.Resources.LocalizedNo && i < result.Count - 1)
                {
                    result[i].Flow = result[i + 1].Flow;
                    result[i].ControlGasPressure = result[i + 1].ControlGasPressure;
                    result[i].Measure = result[i + 1].Measure;
                    result[i].VTram = result[i + 1].VTram;
                    result[i].StepFlowName = result[i + 1].StepFlowName;
                    result[i].MeasureName = result[i + 1].MeasureName;
                }
            }
            Steps = result;
            return result;
        }

        protected override void UpdateCorrectionReference(object sender, EventArgs e)
        {
            base.UpdateCorrectionReference(sender, e);
        }
    }
}
