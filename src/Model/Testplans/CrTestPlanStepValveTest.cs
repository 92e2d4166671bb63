namespace Cascade.Model.Testplans
{
    /// <summary>
    /// Valvetest implementation of the class <see cref="CrTestPlanStep"/>.
    /// </summary>
    public class CrTestPlanStepValveTest : CrTestPlanStep
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public CrTestPlanStepValveTest()
        {
            WaitDuration = EmbeddedData.GetInt(9);
            // The control is started after the wait setting and before the timer, delay, switch,
            // pump and valve settings.
            Name = StringTable.Get(12985);
            MeasureDuration = EmbeddedData.GetInt(0);
            StabilizeDuration = EmbeddedData.GetInt(16);
            // Switch and valve share index 0, so both flags start equal; the pump reads index 58
            // as the other steps do.
            IsSwitchOn = EmbeddedData.GetInt(0) != 0;
            PumpId = EmbeddedData.GetInt(58);
            IsValveOpen = EmbeddedData.GetInt(0) != 0;
        }
    }
}
