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
    /// Test plans run through the CR tester against the tester stand-in (stubs/TesterDevice), as
    /// the CR module joins them: the module's test configuration, the plan and the selected step
    /// handed to the tester, Run, Stop and Pause (the module's view model builds a WPF dispatcher
    /// and is not made here).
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
        /// flows unscaled; the tester is polled from then on, as the module's connect starts it.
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
            await tester.enableAutomaticSolenoidAndInputsUpdates();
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

        /// <summary>
        /// Opens a plan as the module does: the plan goes to the tester (ApplyManufacturer), and
        /// so does the step the module selects (the CurrentTestPlanItem setter).
        /// </summary>
        private static void Select(CrTester tester, CrTestPlan plan, CrTestPlanStep step)
        {
            tester.TestPlan = plan;
            tester.NotifyStepChanged(step);
        }

        [Fact]
        public async Task EachRunSendsTheSelectedStepsWidthAndRecordsItsResultAndEndsIdle()
        {
            using var device = new TesterDevice();
            await WithTesterAsync(async tester =>
            {
                // The stand-in's flow is the pulse width times 0.05: 10 at 200 µs, 15 at 300 µs. A
                // factory sweep step keeps its width in C1InMicroSeconds, as the Fenberen and
                // Valderia plans load it, or in C5InMicroSeconds (a Valderia "Second" section).
                var inBounds = MeasureStep(200, 10);
                var outOfBounds = MeasureStep(300, 10);
                var plan = new CrTestPlanFenberen { Steps = new List<CrTestPlanStep> { inBounds, new CrTestPlanStepFenberen { C1InMicroSeconds = 350, Pressure = 800 }, new CrTestPlanStepFenberen { C5InMicroSeconds = 250, Pressure = 800 }, outOfBounds } };
                var testConfig = new CrTestConfiguration();
                // Run checks for present injectors of the profile's kind (solenoid) first.
                await WaitUntil(() => tester.Injectors.Count(i => i.IsEnabled && i.DetectedInjectorType == DetectedInjectorTypes.INJECTOR_TYPE_SOLENOID) == 2);

                // Each step chosen and run in turn, as the operator does.
                foreach (CrTestPlanStep step in plan.Steps)
                {
                    var done = new TaskCompletionSource<bool>();
                    EventHandler onDone = (s, e) => done.TrySetResult(true);
                    tester.TestDone += onDone;
                    Select(tester, plan, step);
                    await tester.RunTestAsync(testConfig, false);
                    await done.Task.WaitAsync(RunTime);
                    tester.TestDone -= onDone;
                }

                Assert.Equal(new[] { 200, 350, 250, 300 }, device.PulseWidthsRun);
                CrTestPlanStepResult good = Assert.Single(inBounds.Results);
                Assert.Equal(new[] { 1, 2 }, good.Channels.Select(c => c.ChannelNumber));
                Assert.All(good.Channels, c => Assert.Equal(10, c.FlowRate, 3));
                Assert.All(good.Channels, c => Assert.True(c.FlowRateInBounds));
                CrTestPlanStepResult bad = Assert.Single(outOfBounds.Results);
                Assert.All(bad.Channels, c => Assert.Equal(15, c.FlowRate, 3));
                Assert.All(bad.Channels, c => Assert.False(c.FlowRateInBounds));
                await WaitUntil(() => tester.TestState == CrTesterState.Idle);
                Assert.False(tester.IsTestRunning);
            });
        }

        [Fact]
        public async Task DiagnosticsRequestsThePiezoSettingsOfEachPiezoInjectorAlone()
        {
            using var device = new TesterDevice { PiezoInjectorsPresent = 1 };
            await WithTesterAsync(async tester =>
            {
                var senders = new List<object>();
                tester.PiezoSettingsRequested += (s, e) => senders.Add(s);
                await WaitUntil(() => tester.Injectors.Count(i => i.IsEnabled) == 2);

                await tester.runDiagnostics();

                Injector piezo = Assert.IsType<Injector>(Assert.Single(senders));
                Assert.Equal(DetectedInjectorTypes.INJECTRO_TYPE_PIEZO, piezo.DetectedInjectorType);
                Assert.Equal(1, piezo.ChannelNumber);
            });
        }

        [Fact]
        public async Task StopDuringARunEndsItWithTheTesterIdle()
        {
            using var device = new TesterDevice { MainPulseReads = int.MaxValue };
            await WithTesterAsync(async tester =>
            {
                var step = MeasureStep(200, 10);
                var testConfig = new CrTestConfiguration();
                Select(tester, new CrTestPlanBosch { Steps = new List<CrTestPlanStep> { step } }, step);

                await tester.RunTestAsync(testConfig, false);
                await WaitUntil(() => tester.TestState == CrTesterState.Running_main_pulses);
                Assert.True(await tester.StopTestAsync());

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
                var testConfig = new CrTestConfiguration();
                var step = MeasureStep(200, 10);
                Select(tester, new CrTestPlanBosch { Steps = new List<CrTestPlanStep> { step } }, step);

                await tester.RunTestAsync(testConfig, false);
                await WaitUntil(() => tester.TestState == CrTesterState.Running_main_pulses);
                await tester.PauseTestAsync();
                await WaitUntil(() => tester.TestState == CrTesterState.Paused);
                Assert.True(tester.IsTestRunning);
                Assert.True(await tester.SelectNextInjectorAsync());
                Assert.Equal(1, device.ActiveInjector);

                Assert.True(await tester.StopTestAsync());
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
