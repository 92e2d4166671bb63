namespace Cascade.Model.Coding.Valderia
{
    /// <summary>
    /// Values are 0 to 5 by order; the number in each name isn't its value.
    /// </summary>
    public enum ValderiaCodeType
    {
        VALDERIA_TYPE0_30,
        VALDERIA_TYPE1_24,
        VALDERIA_TYPE2_24,
        VALDERIA_TYPE3_22,
        VALDERIA_TYPE4_16,
        VALDERIA_TYPE5_26,
        /// <summary>
        /// No layout chosen yet: FormatCode picks one from the value count.
        /// </summary>
        Unknown
    }
}
