namespace Cascade.Model.Testplans.Valderia
{
    /// <summary>
    /// The pulse profiles of the Valderia factory lists, in the order of their cam drive injection
    /// codes; the value is the profile's ID. INT is 1, the ID the CID at X list gives a CR
    /// injector whose cam drive injection is "INT".
    /// </summary>
    public enum ValderiaPulseProfileType
    {
        INT = 1,
        DI_BRAKE_1,
        DI_ORION_2,
        DI_BRAKE_2,
        DI_ORION,
        DI_ORION_HM,
        DI_ORION_JM,
        DI_ORION_GCI
    }
}
