namespace Cascade.Model.Testplans
{
    /// <summary>
    /// The user data the user plan dialog starts with for the common rail makes: the user plans
    /// as they were saved.
    /// </summary>
    public class CrManufacturerUserBosch : CrManufacturerUser
    {
    }
}
