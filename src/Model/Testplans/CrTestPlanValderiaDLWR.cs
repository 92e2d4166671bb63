/*
 * Produces the test plan for this variant by taking the CrTestPlanValderiaRS base steps and
 * expanding each MDP measure step into an MDP step with fixed settings followed by a width measure
 * step. The width step inherits duration, timeout, logging, visibility and drop count from the
 * step it replaces. Non-matching steps keep their position, so [X, MDP, Y] becomes [X, MDP',
 * Width, Y]. Any exception produces null.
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
    public class CrTestPlanValderiaDLWR : CrTestPlanValderiaRS 
    { 
        public CrTestPlanValderiaDLWR()
        {
        }


        public override async Task<List<CrTestPlanStep>> GetTestPlanSteps()
        {
            try
            {
                List<CrTestPlanStep> stepsRS = await base.GetTestPlanSteps();


                List<CrTestPlanStep> mergedSteps = new List<CrTestPlanStep>();

                foreach (CrTestPlanStep step in stepsRS)
                {
                    // A step matches only if it is a CrTestPlanStepMeasure and its Name equals the
                    // MDP measurement id. Each such occurrence is expanded separately.
                    if (step is CrTestPlanStepMeasure measureStep &&
                        measureStep.Name == CrInjectorValderiaDeviceIO.MEASEURE_ID_MDP)
                    {
                        // The settings are fixed rather than copied. Unlike the DLC-based plan,
                        // IsCylinderOffset is not assigned, so it keeps the step type's default.
                        CrTestPlanStepValderiaMeasureMDP newMDP = new CrTestPlanStepValderiaMeasureMDP()
                        {
                            MeasurementId = CrInjectorValderiaDeviceIO.MEASEURE_ID_MDP,
                            ShowMessageBox = false,
                            ShowInLog = true,
                            TimeoutAborted = -1,
                            DoNotShowOnEquipmentPage = false,
                            SendAlignmentStep = false,
                            RecalculateMDPByAlignmentStep = false,
                        };

                        mergedSteps.Add(newMDP);

                        // The width step reuses the replaced MDP step's values so that run time
                        // and logging stay as the base plan defined them.
                        CrTestPlanStepValderiaMeasureWidth newWidth = new CrTestPlanStepValderiaMeasureWidth()
                        {
                            Duration = measureStep.Duration,
                            MeasurementId = CrInjectorValderiaDeviceIO.MEASEURE_ID_WIDTH,
                            ShowInLog = measureStep.ShowInLog,
                            TimeoutAborted = measureStep.TimeoutAborted,
                            DoNotShowOnEquipmentPage = measureStep.DoNotShowOnEquipmentPage,
                            NumberOfDropsToMeasure = measureStep.NumberOfDropsToMeasure
                        };

                        // The step's Id must already exist when the metadata is built, hence this
                        // separate assignment.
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
                // A failure in the base plan or in step creation reaches callers as null, not as a
                // partial list.
                return null;
            }
        }
    }
} 
