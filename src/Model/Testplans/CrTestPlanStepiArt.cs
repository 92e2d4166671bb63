namespace Cascade.Model.Testplans
{
    /// <summary>
    /// An iArt plan step with the two parameters the sheet asks to investigate.
    /// </summary>
    public abstract class CrTestPlanStepiArt : CrTestPlanStep
    {
        public int InvestigateParameter1 { get; set; }

        public int InvestigateParameter2 { get; set; }
    }

    /// <summary>An iArt step of injector group A.</summary>
    public class CrTestPlanStepiArtA : CrTestPlanStepiArt
    {
    }

    /// <summary>An iArt step of any other injector group.</summary>
    public class CrTestPlanStepiArtB : CrTestPlanStepiArt
    {
    }
}
