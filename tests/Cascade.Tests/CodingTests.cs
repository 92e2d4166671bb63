using System.Collections.Generic;
using System.Threading.Tasks;
using Cascade.Model;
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

        [Fact]
        public void ValderiaCodeCarriesEachMeasuredDeviationAndReadsBack()
        {
            var encoder = new ValderiaMeasureContext { CodeType = ValderiaCodeType.VALDERIA_TYPE4_16 };
            string code = encoder.FormatCode(new MeasurementBuffer { Status = 1, Values = new List<double> { 2, -3 } }, false);
            string changed = encoder.FormatCode(new MeasurementBuffer { Status = 1, Values = new List<double> { 2, -4 } }, false);

            Assert.NotEqual(code, changed);
            Assert.Equal(new List<double> { 2, -3 }, encoder.ParseCode(code).Values.GetRange(0, 2));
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
