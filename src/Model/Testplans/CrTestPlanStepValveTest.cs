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
            WaitBinder.Set(this, EmbeddedData.GetInt(9));
            // The control is started after the wait setting and before the timer, delay, switch,
            // pump and valve settings.
            ControlStarter.Start(this, StringTable.Get(12985));
            TimerBinder.Set(this, EmbeddedData.GetInt(0));
            DelayBinder.Set(this, EmbeddedData.GetInt(16));
            // Switch and valve share index 0, so both flags start equal; the pump reads index 58
            // as the other steps do.
            SwitchBinder.Set(this, EmbeddedData.GetInt(0) != 0);
            PumpBinder2.Set(this, EmbeddedData.GetInt(58));
            ValveBinder.Set(this, EmbeddedData.GetInt(0) != 0);
        }
    }
}
