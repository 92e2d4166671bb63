using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Cascade.ViewModel.Report
{
    public class TestPlanStepPrintViewModel : TestPlanStepViewModel
    {
        public List<TestPlanStepResultViewModel> Results { get; set; } = new List<TestPlanStepResultViewModel>();
        /// <summary>
        /// The step's place in the plan, counted from 1.
        /// </summary>
        public int Number { get; set; }
        /// <summary>
        /// Collapses the results section when the list is empty, so only steps with results show
        /// it.
        /// </summary>
        public Visibility ResultsVisibility => Results.Any() ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Copies the finished step's values the report prints: its name, pressure, pulse width,
        /// pulses per minute and flow and overflow bounds (lower before upper, as Clone does).
        /// </summary>
        public TestPlanStepPrintViewModel(TestPlanStepViewModel old) : this()
        {
            Name = old.Name;
            Pressure = old.Pressure;
            PulseDuration = old.PulseDuration;
            PulsesPerMinute = old.PulsesPerMinute;
            FlowLowerBound = old.FlowLowerBound;
            FlowUpperBound = old.FlowUpperBound;
            OverflowLowerBound = old.OverflowLowerBound;
            OverflowUpperBound = old.OverflowUpperBound;
        }

        public TestPlanStepPrintViewModel()
        {

        }
    }
}
