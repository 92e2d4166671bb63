using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Cascade.ViewModel.Report
{
    public class TestPlanStepPrintViewModel : TestPlanStepViewModel
    {
        public List<TestPlanStepResultViewModel> Results { get; set; } = new List<TestPlanStepResultViewModel>();
        /// <summary>
        /// Collapses the results section when the list is empty, so only steps with results show
        /// it.
        /// </summary>
        public Visibility ResultsVisibility => Results.Any() ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Copies the finished step's values by reference, so Settings, Plugin and the token stay
        /// shared with the source step.
        /// </summary>
        public TestPlanStepPrintViewModel(TestPlanStepViewModel old) : this()
        {
            Name = old.Name;
            TestPid = old.TestPid;
            Step = old.Step;
            Duration = old.Duration;
            PluginName = old.PluginName;
            Plugin = old.Plugin;

            Settings = old.Settings;

            Status = old.Status;
            Started = old.Started;
            WasStarted = old.WasStarted;
            Stopped = old.Stopped;
            CancellationToken = old.CancellationToken;
            TaskToWaitFor = old.TaskToWaitFor;
        }

        public TestPlanStepPrintViewModel()
        {

        }
    }
}
