namespace Cascade.Model.Testplans.UserUIS
{
    /// <summary>Describes a test plan step for the injector series UIS.</summary>
    public class CrTestPlanStepUserUIS : CrTestPlanStep
    {
    }
}
