using Cascade.Model.Testplans;
using Cascade.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cascade.Model.Coding.Bosch
{
    public class BoschIMA : CodingBase, ICoding
    {
        public CrInjectorBosch injector;

        public BoschIMA()
        {
            injector = new CrInjectorBosch(string.Empty) { CrTestOverview = new CrTestOverview() };
        }

        public BoschIMA(CrInjectorBosch injector)
        {
            this.injector = injector;
        }

        public override CodeType CodeType
        {
            get
            {
                return CodeType.B1_B2_B12;
            }
        }

        public override string CodeIdentifierString
        {
            get
            {
                return "IMA";
            }
        }

        public override string GetCode(int Channel, int resultNo)
        {
            string result = string.Empty;

            foreach (CrTestPlanStep item in injector.CrTestOverview.TestPlan.Steps)
            {
                // This loop only finds the ISA step and then stops. It has no effect on the code
                // that is returned.
                if (item is CrTestPlanStepBoschISA && item.StepResults.Count(r => r.ResultNo == resultNo) > 0)
                    break;
            }

            result = GetBoschCodeFromOffsets(resultNo);

            return result;
        }

        public override ICrInjector InjectorForCoding
        {
            get
            {
                return injector;
            }
            set
            {
                injector = value as CrInjectorBosch;
            }
        }

        public override bool AreAllResultsMeasured(int channel, CrTestPlan plan)
        {
            // Only ISA steps count, so the base completeness check ignores the other steps in the
            // plan.
            CrTestPlanBosch testplanBosch = new CrTestPlanBosch();
            testplanBosch.Steps = new List<CrTestPlanStep>();
            foreach (CrTestPlanStep step in plan.Steps)
            {
                if (step is CrTestPlanStepBoschISA)
                    testplanBosch.Steps.Add(step);
            }

            return base.AreAllResultsMeasured(channel, testplanBosch);
        }

        public override bool AreResultsValid(int channel, CrTestPlan plan)
        {
            CrTestPlanBosch testplanBosch = new CrTestPlanBosch();
            testplanBosch.Steps = new List<CrTestPlanStep>();
            foreach (CrTestPlanStep step in plan.Steps)
            {
                if (step is CrTestPlanStepBoschISA)
                    testplanBosch.Steps.Add(step);
            }

            //for all results
            foreach (CrTestPlanStepMeasureBosch measureStep in testplanBosch.Steps.OfType<CrTestPlanStepMeasureBosch>())
            {
                // Measurement numbers are 1-based, so every result from 1 up to NoOfMeasurements
                // is checked for this channel.
                for (int resultNo = 1; resultNo <= measureStep.NoOfMeasurements; resultNo++)
                {
                    // A step without a target value has no tolerance band, so its results are not
                    // checked at all.
                    if (measureStep.TargetValue != null)
                    {
                        List<FlowChannelMeasurementResult> results = injector.GetMeasurementsByResultNo(resultNo);

                        FlowChannelMeasurementResult firstResult = results.Find(r => r.Channel == channel);
                        // A missing result for this channel counts as out of tolerance, so
                        // incomplete data makes the whole check fail.
                        bool valid = firstResult != null;
                        if (valid)
                            valid = firstResult.Result >= measureStep.TargetValue - measureStep.MinusTolerance && firstResult.Result <= measureStep.TargetValue + measureStep.PlusTolerance;

                        if (!valid)
                            return false;
                    }
                }
            }

            return true;
        }

        public List<BoschOffsetBase> GetBoschOffsetsFromCode(string code)
        {
            List<BoschOffsetBase> boschOffsets = new List<BoschOffsetBase>();
            double codingMultiplier = 0;

            // Without a Bosch test plan there are no offsets to decode, so an empty list is
            // returned.
            if (injector.CrTestPlanBosch == null)
                return new List<BoschOffsetBase>();
            BoschCodeBuilder codIdString = injector.CodeType.GetIdentifier();

            codingMultiplier = injector.CodingMultiplier;
            // Offsets are added in the order of the measurement steps, and that order sets the
            // order of the entries in the decoded list.
            foreach (CrTestPlanStepMeasureBosch measurementStep in injector.CrTestPlanBosch.Steps.OfType<CrTestPlanStepMeasureBosch>().Where(s => s.BoschOffset != null))
            {
                boschOffsets.Add(new BoschOffset(measurementStep.BoschOffset) { Quantisation = null });
            }

            // B1, B2, B12, B14 and B16 use the BoschQS2 quantisation entry and every other code
            // type uses BoschQS. In both cases the entry follows the step offsets and carries the
            // injector's coding multiplier.
            if (injector.CodeType == CodeType.B1 || injector.CodeType == CodeType.B2 || injector.CodeType == CodeType.B12 || injector.CodeType == CodeType.B14 || injector.CodeType == CodeType.B16)
                boschOffsets.Add(new BoschQS2(Cascade.Resources.Properties.Resources.BoschQuantisation) { Quantisation = codingMultiplier });
            else
                boschOffsets.Add(new BoschQS(Cascade.Resources.Properties.Resources.BoschQuantisation) { Quantisation = codingMultiplier });

            // Only B12 adds a remark entry, placed after the quantisation entry.
            if (injector.CodeType == CodeType.B12)
            {
                boschOffsets.Add(new BoschOffset(Cascade.Resources.Properties.Resources.BoschRemarkOffset) { Quantisation = null });
            }
            // Piezo injectors get a temperature offset as the last entry, with a fixed best-fit
            // run id.
            if (injector is CrInjectorBoschPiezo)
            {
                boschOffsets.Add(new BoschOffset(Cascade.Resources.Properties.Resources.BoschOffsetTemperature) { BestFitRunId = 185 });
            }
            return BoschOffsetBase.GetBoschCodeFromOffsets(codIdString, code, boschOffsets);

        }
    }
}
