namespace Cascade.Model
{
    /// <summary>
    /// The features Coding.SetEnabledCodingTypes asks the licence manager about. A feature is
    /// licensed only when the tester device reports the licence for it.
    /// </summary>
    public enum LicensedFeature
    {
        CodingNew,
        CodingBosch,
        CodingValderia,
        CodingBridelix,
        CodingValderiaWDLLR
    }
}
