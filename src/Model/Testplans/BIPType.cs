namespace Cascade.Model.Testplans
{
    //keep conform with PumpDefinitions.h
    public enum BIPType
    {
        /// <summary>
        /// FROM_BIP is 0, so a default value means FROM_BIP.
        /// </summary>
        FROM_BIP,
        FROM_START
    }
}
