using System.Collections.Generic;
using System.Threading.Tasks;
using Cascade.Model;
using Cascade.Model.Coding.Bosch;
using Cascade.Model.Coding.Siemens;
using Cascade.Model.Coding.Valderia;
using Cascade.Model.Testplans;
using Xunit;

namespace Cascade.Tests
{
    public class CodingTests
    {
        private sealed class Plan : CrTestPlan { }

        private sealed class Injector : CrInjector
        {
            public override Task<List<CrTestPlan>> GetTestplansList() => Task.FromResult<List<CrTestPlan>>(null);
        }

        private static CrTestPlanStepMeasure MeasuredStep(int channel, double flow, bool inBounds)
        {
            var result = new CrTestPlanStepResult { ResultNumber = 1, Channels = new List<FlowChannelMeasurementResult>() };
            result.Channels.Add(new FlowChannelMeasurementResult { ChannelNumber = channel, FlowRate = flow, FlowRateInBounds = inBounds });
            return new CrTestPlanStepMeasure { Results = new ResultsList { result } };
        }

        private static T Measured<T>(T step, int channel, double flow) where T : CrTestPlanStepMeasure
        {
            step.Results = MeasuredStep(channel, flow, true).Results;
            return step;
        }

        private static CrTestPlanStepSiemensCoding SiemensStep(double nominal, int channel, double flow)
        {
            return Measured(new CrTestPlanStepSiemensCoding(0.5) { NominalFlow = nominal }, channel, flow);
        }

        [Fact]
        public void SiemensCodeHasTheSignLettersThenOneClassLetterPerCodingStep()
        {
            var injector = new CrInjectorSiemens { Testplan = new CrTestPlanSiemens { Steps = new List<CrTestPlanStep> { SiemensStep(10, 1, 10.5), SiemensStep(20, 1, 19) } } };

            // Offsets +0.5 and -1 in classes of 0.5 are classes +1 and -2 (letters S and P); only
            // the second is negative, so the sign sum is 2 ("0010": A, C).
            Assert.Equal("ACSP", new SiemensID(injector).GetCode(1, 1));

            injector.Testplan.Steps[0] = SiemensStep(10, 1, 11);
            Assert.Equal("ACTP", new SiemensID(injector).GetCode(1, 1));
            // Each step's sign has a bit of its own: only the third of three negative is 4 ("0100":
            // B, A), which a sign on the first two together does not give.
            injector.Testplan.Steps = new List<CrTestPlanStep> { SiemensStep(10, 1, 10.5), SiemensStep(20, 1, 20.5), SiemensStep(30, 1, 29) };
            Assert.Equal("BASSP", new SiemensID(injector).GetCode(1, 1));
            // Channel 2 has no measured flow: the coding error, not a code.
            Assert.Equal("Coding is not configured for this injector", new SiemensID(injector).GetCode(2, 1));
        }

        [Fact]
        public void BoschResultOutsideItsCodingBandIsNotValidForCoding()
        {
            CrTestPlanStepBoschISA Step(double flow) => Measured(new CrTestPlanStepBoschISA { FlowCoding = 40, FlowCodingToleranceMin = 2, FlowCodingToleranceMax = 3 }, 1, flow);
            var plan = new CrTestPlanBosch { Steps = new List<CrTestPlanStep> { Step(42.5) } };
            var ima = new BoschIMA(new CrInjectorBoschSolenoid { Testplan = plan });

            Assert.True(ima.AreResultsValid(1, plan));
            plan.Steps[0] = Step(43.5);
            Assert.False(ima.AreResultsValid(1, plan));
        }

        [Fact]
        public void ValderiaCodeCarriesEachMeasuredDeviationAndReadsBack()
        {
            var encoder = new ValderiaMeasureContext { CodeType = ValderiaCodeType.VALDERIA_TYPE4_16 };
            string code = encoder.FormatCode(new MeasurementBuffer { Status = 1, Values = new List<double> { 2, -3 } }, false);
            string changed = encoder.FormatCode(new MeasurementBuffer { Status = 1, Values = new List<double> { 2, -4 } }, false);

            Assert.NotEqual(code, changed);
            Assert.Equal(new List<double> { 2, -3 }, encoder.ParseCode(code).Values.GetRange(0, 2));
        }

        // The decode tool's (Command24) Valderia encoder branch: a code the program's own encoder
        // writes reads back to its factors (multiples of the stand-in's scale, 37).
        [Fact]
        public void ValderiaEncoderCodeDecodesBackToItsFactors()
        {
            var factors = new List<double> { 74, -37, 0, 111 };
            string code = new ValderiaCodeEncoder().FormatCode(new MeasurementBuffer { Status = 1, Values = new List<double>(factors) }, false);

            Assert.Equal(factors, new ValderiaCodeEncoder().ParseCode(code).Values);
        }

        [Fact]
        public void ValderiaIdCodeCarriesEachActiveStepsDeviationFromNominal()
        {
            CrTestPlanStepMeasure Step(double flow) => Measured(new CrTestPlanStepMeasure { NominalFlow = 40, IsFlowMeasurementActive = true }, 1, flow);
            var injector = new CrInjectorValderia { CalibrationID = 1, CodeType = ValderiaCodeType.VALDERIA_TYPE4_16 };
            injector.Testplan = new CrTestPlanValderiaOther { Steps = new List<CrTestPlanStep> { Step(40), Step(0) } };

            string code = new ValderiaID(injector).GetCode(1, 1);
            injector.Testplan.Steps[1] = Step(-40);

            // Status 01, then each deviation over the scale (the stand-in's 37): 0 and 40 give 00, 01.
            Assert.StartsWith("010001", code);
            Assert.NotEqual(code, new ValderiaID(injector).GetCode(1, 1));
        }

        // Bridelix coding's correction check reads the flow of the active measure at a coding
        // pressure (the stand-in's 126; flows above its 138 count), not of an inactive one before it.
        [Fact]
        public void BridelixCorrectionCheckReadsTheActiveMeasure()
        {
            var active = Measured(new CrTestPlanStepMeasure { Pressure = 126, PulseWidth = 20, IsFlowMeasurementActive = true }, 1, 200);
            var plan = new Plan { Steps = new List<CrTestPlanStep> { new CrTestPlanStepMeasure { Pressure = 126 }, active } };

            Assert.True(new CurveAnalyzer { Injector = new CrInjectorBridelix { Testplan = plan } }.HasMatchingResult(1));
        }

        [Fact]
        public void CodingNeedsEveryStepMeasuredOnTheChannelAndWithinBounds()
        {
            var plan = new Plan { Steps = new List<CrTestPlanStep> { MeasuredStep(2, 10, true), MeasuredStep(2, 12, false) } };
            var coding = new InjectorCoding { InjectorForCoding = new Injector { Testplan = plan } };

            Assert.True(coding.AreAllResultsMeasured(1, 2));
            Assert.False(coding.AreAllResultsMeasured(1, 3));
            Assert.False(coding.AreResultsValid(2, plan));

            plan.Steps[1] = MeasuredStep(2, 12, true);
            Assert.True(coding.AreResultsValid(2, plan));
        }
    }
}
