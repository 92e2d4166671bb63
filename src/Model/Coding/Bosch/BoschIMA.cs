/*
 * Turns a Bosch injector's test-plan measurements into an IMA code and checks the measurements
 * behind it. GetCodeEntries is the shared core: it walks the injector's measure steps that carry a
 * code point, then appends quantisation and type-specific entries. GetCode and
 * GetBoschCodeFromOffsets fill those entries with measured values and hand them to
 * BoschCodeBuilder to build the code, while GetBoschOffsetsFromCode passes unfilled entries to the
 * builder to filter against an existing code. Both validity checks consider only the ISA steps of
 * a plan. An injector must be assigned before any code method runs.
 */
using Cascade.Model.Testplans;
using Cascade.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cascade.Model.Coding.Bosch
{
    public class BoschIMA : CodingBase, ICoding
    {
        /// <summary>
        /// Supplies the test plan, code type and quantifier for every code method; it stays null
        /// after the parameterless constructor until it is set.
        /// </summary>
        public CrInjectorBosch injector;

        public BoschIMA()
        {
        }

        public BoschIMA(CrInjectorBosch injector)
        {
            this.injector = injector;
        }

        public override CodeType CodeType
        {
            get
            {
                return CodeType.BOSCH_IMA;
            }
        }

        public override string CodeIdentifierString
        {
            get
            {
                return "IMA";
            }
        }

        /// <summary>
        /// Returns the code built from the given channel's flows in the result set numbered
        /// resultNo.
        /// </summary>
        public override string GetCode(int Channel, int resultNo)
        {
            string result = string.Empty;

            foreach (CrTestPlanStep item in injector.Testplan.Steps)
            {
                if (item is CrTestPlanStepBoschISA isa && isa.Results != null && isa.Results.Count(r => r.ResultNumber == resultNo) > 0)
                    break;
            }

            result = GetBoschCodeFromOffsets(Channel, resultNo);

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
                // The as cast stores null when the assigned value is not a CrInjectorBosch.
                injector = value as CrInjectorBosch;
            }
        }

        public override bool AreAllResultsMeasured(int channel, CrTestPlan plan)
        {
            // Copies only the ISA steps into a fresh plan, so the base check sees those steps
            // alone; the caller's plan is left unchanged.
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
            // Uses the same ISA-only filtering as AreAllResultsMeasured.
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
                // Every result set of the step is checked for this channel.
                foreach (CrTestPlanStepResult stepResult in measureStep.Results ?? new ResultsList())
                {
                    // A step without a coding flow has no tolerance band, so its results are not
                    // checked at all.
                    if (measureStep.FlowCoding > 0)
                    {
                        FlowChannelMeasurementResult firstResult = stepResult.Channels.Find(r => r.ChannelNumber == channel);
                        bool valid = firstResult != null;
                        // The band is asymmetric: with FlowCoding 10, FlowCodingToleranceMin 1 and
                        // FlowCodingToleranceMax 2, flows from 9 to 12 inclusive pass; a missing
                        // channel entry fails without a range check.
                        if (valid)
                            valid = firstResult.FlowRate >= measureStep.FlowCoding - measureStep.FlowCodingToleranceMin && firstResult.FlowRate <= measureStep.FlowCoding + measureStep.FlowCodingToleranceMax;

                        // The first failing result ends the check with false, so true requires
                        // every checked result to pass.
                        if (!valid)
                            return false;
                    }
                }
            }

            return true;
        }

        public List<BoschOffsetBase> GetBoschOffsetsFromCode(string code)
        {
            // Without a test plan there are no code points to match, so an empty list is returned.
            if (injector.Testplan == null)
                return new List<BoschOffsetBase>();
            BoschCodeBuilder codIdString = new BoschCodeBuilder(injector.CodeType);
            // The entries are built without a channel, so the offsets get no measured value and
            // the result number is unused; the builder matches them against the given code.
            return codIdString.FilterOffsets(code, GetCodeEntries(null, 0));
        }

        /// <summary>
        /// Builds the code from the measured results: each coding step's offset is its measured
        /// flow minus its coding flow.
        /// </summary>
        public string GetBoschCodeFromOffsets(int channel, int resultNo)
        {
            return new BoschCodeBuilder(injector.CodeType).BuildDescription(GetCodeEntries(channel, resultNo));
        }

        /// <summary>
        /// The code's entries: one offset per coding step, then the quantisation and the entries of
        /// the injector's code type. With a channel, each step offset takes the measured value.
        /// </summary>
        private List<BoschOffsetBase> GetCodeEntries(int? channel, int resultNo)
        {
            List<BoschOffsetBase> boschOffsets = new List<BoschOffsetBase>();
            double codingMultiplier = injector.IMAQuantifier;
            // Only measure steps that carry a code point contribute an entry, and they are added
            // in test-plan order.
            foreach (CrTestPlanStepMeasureBosch measurementStep in injector.Testplan.Steps.OfType<CrTestPlanStepMeasureBosch>().Where(s => s.IMACodePoint != null))
            {
                BoschOffset offset = new BoschOffset(measurementStep.IMACodePoint);
                // Example: a measured flow of 10.4 against a coding flow of 10.0 gives an offset
                // of 0.4. First throws InvalidOperationException when no result has the number
                // resultNo.
                if (channel.HasValue)
                    offset.Value = measurementStep.Results.First(r => r.ResultNumber == resultNo).Channels.Find(c => c.ChannelNumber == channel.Value).FlowRate - measurementStep.FlowCoding;
                boschOffsets.Add(offset);
            }

            // Code types 1, 2, 12, 14 and 16 take BoschQS2, and every other type takes BoschQS;
            // both carry the injector's IMAQuantifier.
            if (injector.CodeType == 1 || injector.CodeType == 2 || injector.CodeType == 12 || injector.CodeType == 14 || injector.CodeType == 16)
                boschOffsets.Add(new BoschQS2(Strings.BoschQuantisation) { Quantization = codingMultiplier });
            else
                boschOffsets.Add(new BoschQS(Strings.BoschQuantisation) { Quantization = codingMultiplier });

            // Type 12 appends one extra remark offset after the quantisation entry.
            if (injector.CodeType == 12)
            {
                boschOffsets.Add(new BoschOffset(Strings.BoschRemarkOffset));
            }
            // Piezo injectors end the list with a temperature offset.
            if (injector is CrInjectorBoschPiezo)
            {
                boschOffsets.Add(new BoschOffset(Strings.BoschOffsetTemperature) { BestFitRunId = 185 });
            }
            return boschOffsets;

        }
    }
}
