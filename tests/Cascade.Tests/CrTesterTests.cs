using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Cascade.Model;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;
using Xunit;

namespace Cascade.Tests
{
    /// <summary>
    /// Test plans run through the CR tester against the tester stand-in (stubs/TesterDevice).
    /// </summary>
    [Collection("Tester device")]
    public class CrTesterTests
    {
        static CrTesterTests()
        {
            ThreadPool.SetMinThreads(32, 32);
        }

        private static readonly TimeSpan RunTime = TimeSpan.FromSeconds(20);

        /// <summary>
        /// Connects to the stand-in and makes the module's tester, with the flow meter reading
        /// flows unscaled (as the module sets it).
        /// </summary>
        private static async Task<CrTester> ConnectTesterAsync()
        {
            var communicator = new DeviceCommunicator(new TriumphProduct()) { Logger = new DebugLogger() };
            bool connected = false;
            for (int attempt = 0; attempt < 3 && !connected; attempt++)
                connected = await communicator.ConnectAsync();
            Assert.True(connected);
            CrTester tester = CrTesterFactory.MakeCrTester(communicator);
            tester.FlowMeter.flow_multiplier = 1;
            tester.FlowMeter.overflow_multiplier = 1;
            return tester;
        }

        /// <summary>
        /// Runs a test body on a connected tester and closes the link after it, so its polling
        /// stops before the next test.
        /// </summary>
        private static async Task WithTesterAsync(Func<CrTester, Task> body)
        {
            CrTester tester = await ConnectTesterAsync();
            try { await body(tester); }
            finally { await tester.Communicator.CloseAsync(); }
        }

        private static CrTestPlanStepMeasure MeasureStep(int pulseWidth, double flow) => new CrTestPlanStepMeasure
        {
            PulseWidth = pulseWidth,
            Pressure = 800,
            FlowRate = flow,
            FlowTolerance = 1,
            IsFlowMeasurementActive = true,
        };

        [Fact]
        public async Task APlanRunRecordsAResultPerStepAndFailsAStepOutsideItsBounds()
        {
            using var device = new TesterDevice();
            await WithTesterAsync(async tester =>
            {
                // The stand-in's flow is the pulse width times 0.05: 10 at 200 µs, 15 at 300 µs.
                var prepare = new CrTestPlanStepPrepare { PulseWidth = 150, Pressure = 400 };
                // The stand-in's thermo controller reads a flow temperature of 22 °C.
                var temperature = new CrTestPlanStepTemperatureCheck { PulseWidth = 100, Temperature_Min = 20, Temperature_Max = 30 };
                var inBounds = MeasureStep(200, 10);
                var outOfBounds = MeasureStep(300, 10);
                tester.TestPlan = new CrTestPlanBosch { Steps = new List<CrTestPlanStep> { prepare, temperature, inBounds, outOfBounds } };

                Assert.True(await tester.RunTestPlanAsync(new CrTestConfiguration()).WaitAsync(RunTime));

                Assert.Equal(new[] { 150, 100, 200, 300 }, device.PulseWidthsRun);
                Assert.True(prepare.Passed);
                Assert.True(temperature.Passed);
                CrTestPlanStepResult good = Assert.Single(inBounds.Results);
                Assert.Equal(new[] { 1, 2 }, good.Channels.Select(c => c.ChannelNumber));
                Assert.All(good.Channels, c => Assert.Equal(10, c.FlowRate, 3));
                Assert.All(good.Channels, c => Assert.True(c.FlowRateInBounds));
                Assert.True(inBounds.Passed);
                CrTestPlanStepResult bad = Assert.Single(outOfBounds.Results);
                Assert.All(bad.Channels, c => Assert.False(c.FlowRateInBounds));
                Assert.False(outOfBounds.Passed);
            });
        }

        [Fact]
        public async Task StopDuringARunLeavesTheTesterIdle()
        {
            using var device = new TesterDevice { MainPulseReads = int.MaxValue };
            await WithTesterAsync(async tester =>
            {
                var step = MeasureStep(200, 10);
                tester.TestPlan = new CrTestPlanBosch { Steps = new List<CrTestPlanStep> { step, MeasureStep(250, 12) } };

                Task<bool> run = tester.RunTestPlanAsync(new CrTestConfiguration());
                await WaitUntil(() => tester.TestState == CrTesterState.Running_main_pulses);
                Assert.True(await tester.StopTestPlanAsync());

                Assert.False(await run.WaitAsync(RunTime));
                await WaitUntil(() => tester.TestState == CrTesterState.Idle);
                Assert.False(tester.IsTestRunning);
                Assert.True(tester.IsStopped);
                Assert.Null(step.Results);
                Assert.Equal(new[] { 200 }, device.PulseWidthsRun);
            });
        }

        [Fact]
        public async Task PauseHoldsTheRunAndNextInjectorMovesTheTesterOn()
        {
            using var device = new TesterDevice { MainPulseReads = int.MaxValue };
            await WithTesterAsync(async tester =>
            {
                tester.TestPlan = new CrTestPlanBosch { Steps = new List<CrTestPlanStep> { MeasureStep(200, 10) } };

                Task<bool> run = tester.RunTestPlanAsync(new CrTestConfiguration());
                await WaitUntil(() => tester.TestState == CrTesterState.Running_main_pulses);
                await tester.PauseTestAsync();
                await WaitUntil(() => tester.TestState == CrTesterState.Paused);
                Assert.True(tester.IsTestRunning);
                Assert.True(await tester.SelectNextInjectorAsync());
                Assert.Equal(1, device.ActiveInjector);

                await tester.StopTestPlanAsync();
                Assert.False(await run.WaitAsync(RunTime));
            });
        }

        [Fact]
        public async Task ThePulseWidthSearchEndsOnAWidthWhoseFlowMeetsTheStep()
        {
            using var device = new TesterDevice { MainPulseReads = int.MaxValue };
            await WithTesterAsync(async tester =>
            {
                var step = new CrTestPlanStep { NominalFlow = 17 };
                var config = new CrTestConfiguration { PulseWidth = 200 };

                int width = await tester.RunPulseWidthSearchAsync(step, config, CancellationToken.None).WaitAsync(RunTime);

                // The search measures first at its offset width, and ends on a width the stand-in's
                // flow puts within the calibrator's tolerance of the step's flow.
                Assert.Contains(width, device.PulseWidthsRun);
                Assert.True(Math.Abs(width * device.FlowPerPulseWidth - step.NominalFlow) <= EmbeddedData.GetDouble(78));
                Assert.Equal(tester.ActiveInjector.FlowRate.Value, width * device.FlowPerPulseWidth, 3);
                Assert.All(tester.Injectors.Where(i => i.IsEnabled), i => Assert.Equal(width, i.AdjustedPulseWidth));
                await tester.StopTestAsync();
            });
        }

        private static async Task WaitUntil(Func<bool> condition)
        {
            for (int i = 0; i < 400 && !condition(); i++)
                await Task.Delay(25);
            Assert.True(condition());
        }
    }
}
