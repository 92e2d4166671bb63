namespace Cascade.Model.Testplans
{
    /// <summary>
    /// The design variant of a DCI2 injector, which decides the details of its test.
    /// </summary>
    public enum TestDetailDesign
    {
        CrInjectorBoschDCI2Design,
        CrInjectorBoschDCI2AltDesign
    }
}
