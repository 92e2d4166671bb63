/*
 * Builds a test plan from the steps of the CrTestPlanValderiaDLC base plan, swapping each MDP
 * measure step for two Valderia steps: an MDP measure with fixed settings, then a width measure
 * that takes over the replaced step's timing and display settings. All other steps pass through
 * unchanged and in order. For example, base steps [A, MDP, B] become [A, MDP', Width, B]. An
 * exception anywhere in the build yields null instead of a list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO.Ports;

using Cascade.Model.Coding;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans.Valderia;
using Cascade.ViewModel;

namespace Cascade.Model.Testplans
{
    public class CrTestPlanValderiaDLW : CrTestPlanValderiaDLC 
    {
        public CrTestPlanValderiaDLW()
        {
        }

        public override async Task<List<CrTestPlanStep>> GetTestPlanSteps()
        {
            try
            {
                List<CrTestPlanStep> stepsDLC = await base.GetTestPlanSteps();

                List<CrTestPlanStep> mergedSteps = new List<CrTestPlanStep>();

                foreach (CrTestPlanStep step in stepsDLC)
                {
                    // Only CrTestPlanStepMeasure instances whose Name equals the MDP measurement
                    // id match. Every match is replaced, so two MDP steps give two MDP/width
                    // pairs.
                    if (step is CrTestPlanStepMeasure measureStep &&
                        measureStep.Name == CrInjectorValderiaDeviceIO.MEASEURE_ID_MDP)
                    {
                        // None of the original step's values are copied here: the new step always
                        // logs, shows no message box, uses a TimeoutAborted of -1, and turns off
                        // cylinder offset and alignment-step handling.
                        CrTestPlanStepValderiaMeasureMDP newMDP = new CrTestPlanStepValderiaMeasureMDP()
                        {
                            MeasurementId = CrInjectorValderiaDeviceIO.MEASEURE_ID_MDP,
                            ShowMessageBox = false,
                            ShowInLog = true,
                            TimeoutAborted = -1,
                            DoNotShowOnEquipmentPage = false,
                            IsCylinderOffset = false,
                            SendAlignmentStep = false,
                            RecalculateMDPByAlignmentStep = false,
                        };

                        mergedSteps.Add(newMDP);

                        // Duration, logging, timeout, equipment-page visibility and drop count
                        // come from the replaced step.
                        CrTestPlanStepValderiaMeasureWidth newWidth = new CrTestPlanStepValderiaMeasureWidth()
                        {
                            Duration = measureStep.Duration,
                            MeasurementId = CrInjectorValderiaDeviceIO.MEASEURE_ID_WIDTH,
                            ShowInLog = measureStep.ShowInLog,
                            TimeoutAborted = measureStep.TimeoutAborted,
                            DoNotShowOnEquipmentPage = measureStep.DoNotShowOnEquipmentPage,
                            NumberOfDropsToMeasure = measureStep.NumberOfDropsToMeasure
                        };

                        // The metadata is set after construction because it needs the width step's
                        // own Id.
                        newWidth.Metadata = new CrTestPlanMetadataValderiaWidth(newWidth.Id);

                        mergedSteps.Add(newWidth);

                        // Skip the original step
                        continue;
                    }

                    mergedSteps.Add(step);
                }

                return mergedSteps;
            }
            catch (Exception ex)
            {
                // Callers get null, not an empty list, when the base plan or a step constructor
                // throws.
                return null;
            }
        }
    }
}
