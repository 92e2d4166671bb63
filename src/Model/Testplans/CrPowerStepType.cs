namespace Cascade.Model.Testplans
{
    /// <summary>
    /// The power stages of a Bridelix RS plan: initialisation, needle closing voltage, opening,
    /// closing and finish.
    /// </summary>
    public enum CrPowerStepType
    {
        INI,
        NCV,
        OP,
        CL,
        FIN
    }

    /// <summary>
    /// The measured quantity a Bridelix measurement step is looked up by.
    /// </summary>
    public enum QuantityType
    {
        Flow,
        Pressure
    }

    /// <summary>
    /// Settings of a Bridelix injector row.
    /// </summary>
    public class CrInjectorSettings
    {
        public int Binding { get; set; }
    }

    /// <summary>
    /// A C4I plan row that runs a job without a measurement.
    /// </summary>
    public class CrTestPlanStepJob : CrTestPlanStep
    {
    }
}
