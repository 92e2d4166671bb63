namespace Cascade.Model.Testplans
{
    // The kinds of step a Bosch plan row names by its IMA code (CrTestPlanBosch).

    /// <summary>Resets the injector before the measurement ("Reset").</summary>
    public class CrTestPlanStepReset : CrTestPlanStep
    {
    }

    /// <summary>Applies the high-voltage stage ("HV").</summary>
    public class CrTestPlanStepBoschHV : CrTestPlanStep
    {
    }

    /// <summary>Reloads the rail before the next measurement ("RM").</summary>
    public class CrTestPlanStepReload : CrTestPlanStep
    {
    }

    /// <summary>Waits for the leakage to settle ("DVD_LEAK").</summary>
    public class CrTestPlanStepDelay : CrTestPlanStep
    {
    }

    /// <summary>Reads the results back from the injector ("Retrieve").</summary>
    public class CrTestPlanStepRetrieve : CrTestPlanStep
    {
    }

    /// <summary>A row whose IMA code the plan does not know.</summary>
    public class CrTestPlanStepException : CrTestPlanStep
    {
    }
}
