namespace Cascade.Model.Testplans
{
    /// <summary>
    /// Temperature check implementation of the class <see cref="CrTestPlanStep"/>.
    /// </summary>
    public class CrTestPlanStepTemperatureCheck : CrTestPlanStep
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public CrTestPlanStepTemperatureCheck()
        {
            // Defaults are read from embedded data by index; the switch and valve flags are true
            // only when the stored value at index 0 is nonzero.
            IsSwitchOn = EmbeddedData.GetInt(0) != 0;
            StabilizeDuration = EmbeddedData.GetInt(58);
            IsValveOpen = EmbeddedData.GetInt(0) != 0;
            PumpId = EmbeddedData.GetInt(58);
            MeasureDuration = EmbeddedData.GetInt(21);
            // The control is started with a string from the string table, between the timer and
            // wait settings.
            Name = StringTable.Get(22227);
            WaitDuration = EmbeddedData.GetInt(103);
        }

        /// <summary>
        /// The temperature the check waits for.
        /// </summary>
    }
}
