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
            DelayBinder.Set(this, EmbeddedData.GetInt(141));
            // Valve and switch flags both come from index 0, so they always start with the same
            // value.
            ValveBinder.Set(this, EmbeddedData.GetInt(0) != 0);
            SwitchBinder.Set(this, EmbeddedData.GetInt(0) != 0);
            PumpBinder2.Set(this, EmbeddedData.GetInt(58));
            RetryBinder.Set(this, EmbeddedData.GetInt(58));
            ControlStarter.Start(this, StringTable.Get(22092));
            // The timer is set after the control is started, unlike the temperature check, which
            // sets it before.
            TimerBinder.Set(this, EmbeddedData.GetInt(60));
        }
    }
}
