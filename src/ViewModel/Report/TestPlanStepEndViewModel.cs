/*
 * Defines a plan item type that adds no members or state to TestPlanItemViewModel.
 */
namespace Cascade.ViewModel.Report
{
    public class TestPlanStepEndViewModel : TestPlanItemViewModel
    {
        public TestPlanStepEndViewModel()
        {

        }
    }
}
