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
            SwitchBinder.Set(this, EmbeddedData.GetInt(0) != 0);
            DelayBinder.Set(this, EmbeddedData.GetInt(58));
            ValveBinder.Set(this, EmbeddedData.GetInt(0) != 0);
            PumpBinder2.Set(this, EmbeddedData.GetInt(58));
            TimerBinder.Set(this, EmbeddedData.GetInt(21));
            // The control is started with a string from the string table, between the timer and
            // wait settings.
            ControlStarter.Start(this, StringTable.Get(22227));
            WaitBinder.Set(this, EmbeddedData.GetInt(103));
        }
    }
}
