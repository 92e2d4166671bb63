namespace Cascade.Model.Licenses
{
    //please keep conform with LicenseDefinitions.h
    public enum LicenseTypes
    {
        /// <summary>
        /// Numbering from 0 in declaration order is what has to match.
        /// </summary>
        CODE_BOSCH,
        CODE_BRIDELIX,
        CODE_VALDERIA,
        CODE_VDO
    }
}
