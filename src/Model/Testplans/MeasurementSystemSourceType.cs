namespace Cascade.Model.Testplans
{
    /// <summary>
    /// Where a 4-pin UIS step takes its pressure or temperature control value from.
    /// </summary>
    public enum MeasurementSystemSourceType
    {
        None,
        Tester,
        External
    }
}
