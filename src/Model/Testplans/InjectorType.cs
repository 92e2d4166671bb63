namespace Cascade.Model.Testplans
{
    /// <summary>
    /// The kind of injector a factory database row describes.
    /// </summary>
    public enum InjectorType
    {
        Undefined,
        HeuiBosch,
        IntVBoschNew,
        IntDBoschNew,
        BridelixUISB,
        BridelixUISS,
        VDOUISB,
        VDOUISS
    }

    /// <summary>
    /// Settings a maker's database gives an injector besides its plans.
    /// </summary>
    public class CrInjectorParameters
    {
        public int Correction { get; set; }

        public double GradeCode { get; set; }
    }
}
