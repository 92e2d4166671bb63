/*
 * A common-rail tester: start a test from a configuration, stop it, read pressure, pulse count,
 * safety and flow meter, and receive StatusChanged events.
 */
using System;
using Cascade.Model.Testplans;

namespace Cascade.Model
{
    public interface ICrTester
    {
        IFlowMeter FlowMeter { get; }
        bool StartTest(CrTestConfiguration configuration);
        bool IsTestRunning { get; }
        void StopTest();
        double CurrentPressure { get; }
        int CurrentPulseCount { get; }
        bool IsSafe { get; }
        event EventHandler StatusChanged;
        void StartPollingStatus();
    }
}
