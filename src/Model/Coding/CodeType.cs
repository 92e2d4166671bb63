namespace Cascade.Model.Coding
{
    /// <summary>
    /// Known coding types. Please keep above "User" entry indices unchanged!
    /// </summary>
    public enum CodeType
    {
        BOSCH_IMA = 0,
        BRIDELIX_C2I = 1,
        BRIDELIX_C3I = 2,
        BRIDELIX_C4I = 3,
        VALDERIA_ID = 4,
        SIEMENS = 5,
        /// <summary>
        /// VALDERIA_IDW takes 7 after USER so entries up to USER keep their indices.
        /// </summary>
        USER = 6,
        VALDERIA_IDW = 7
    }
}
