using System.Collections.Generic;
using Cascade.Model;
using Cascade.Model.Testplans;

namespace Cascade.ViewModel
{
    /// <summary>
    /// The CR module's shared test state (CrModuleViewModel.Module): pause state, the checks whose
    /// commands follow the open plan, the config line's pulse profile and the test code.
    /// </summary>
    public class TestModule
    {
        public enum TestType
        {
            Standard,
            Sample
        }

        public bool IsPaused { get; set; }

        public List<TestModuleCheck> Checks { get; } = new List<TestModuleCheck>();

        public TestModuleConfigLine ConfigLine { get; } = new TestModuleConfigLine();

        public string NFCTes { get; set; }
    }

    public class TestModuleCheck
    {
        public RelayCommand Command { get; set; }

        public RelayCommand CommandForValidation { get; set; }
    }

    public class TestModuleConfigLine
    {
        public CrPulseProfile CrPulseProfile { get; set; }
    }

    /// <summary>
    /// The plans the module falls back to when its plan is closed; none unless one is assigned.
    /// </summary>
    public static partial class TestPlanDefaults
    {
        public static CrTestPlan Locked;

        public static CrTestPlan FlowDrain;
    }
}
