/*
 * Contract for applying adjustments to an injector for one test plan step.
 */
namespace Cascade.ViewModel
{
    using Cascade.Model.Testplans;

    public interface ApplyAdjustments
    {
        void ApplyAdjustments(CrInjector injector, CrTestPlanStep step);
    }
}
