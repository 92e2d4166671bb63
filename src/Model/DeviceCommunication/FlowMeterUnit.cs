namespace Cascade.Model.DeviceCommunication
{
    // keep conform with C-part of tester!
    public enum FlowMeterUnit
    {
        /// <summary>
        /// Values 0 to 4 by order; reordering changes what exchanged numbers mean.
        /// </summary>
        Cm3, 
        Cm3PerMinute, 
        Cm3Per1000Impulses, 
        Litres, 
        LitresPerHour
    };
}
