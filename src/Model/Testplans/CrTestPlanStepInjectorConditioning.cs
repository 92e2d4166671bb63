using System.Xml.Serialization;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// Conditioning step whose fixed control, binding flags and timing values all come from
    /// embedded constants at construction.
    /// </summary>
    public class CrTestPlanStepInjectorConditioning : CrTestPlanStep
    {
        public CrTestPlanStepInjectorConditioning()
            : base()
        {
            ControlStarter.Set(this, StringTable.GetString(22207));
            ValveBinder.Set(this, EmbeddedData.GetInt(0) != 0);
            SwitchBinder.Set(this, EmbeddedData.GetInt(0) != 0);
            TimerBinder.Set(this, EmbeddedData.GetInt(32));
            DelayBinder.Set(this, EmbeddedData.GetInt(141));
            PumpBinder2.Set(this, EmbeddedData.GetInt(58));
            WaitBinder.Set(this, EmbeddedData.GetInt(20));
        }
    }
}
