namespace Cascade.Model.Testplans
{
    /// <summary>
    /// Clean run implementation of the class <see cref="CrTestPlanStep"/>.
    /// </summary>
    public class CrTestPlanStepCleanRun : CrTestPlanStep
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public CrTestPlanStepCleanRun()
        {
            StabilizeDuration = EmbeddedData.GetInt(141);
            // Valve and switch flags both come from index 0, so they always start with the same
            // value.
            IsValveOpen = EmbeddedData.GetInt(0) != 0;
            IsSwitchOn = EmbeddedData.GetInt(0) != 0;
            PumpId = EmbeddedData.GetInt(58);
            NumberOfAttempts = EmbeddedData.GetInt(58);
            Name = StringTable.Get(22092);
            // The timer is set after the control is started, unlike the temperature check, which
            // sets it before.
            MeasureDuration = EmbeddedData.GetInt(60);
        }
    }
}
