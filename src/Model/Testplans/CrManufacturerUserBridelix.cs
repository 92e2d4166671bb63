namespace Cascade.Model.Testplans
{
    /// <summary>
    /// The user data the results dialog reads for every make but UIS: the result files as they
    /// were saved, Bridelix results with their injector data among them.
    /// </summary>
    public class CrManufacturerUserBridelix : CrManufacturerUser
    {
    }
}
