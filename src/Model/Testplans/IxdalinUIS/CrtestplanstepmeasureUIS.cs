using System.Reflection;

namespace Cascade.Model.Testplans.IxdalinUIS
{
  public class CrTestPlanStepMeasureUIS : CrTestPlanStepMeasure, ICrTestPlanStepUIS, ICrTestPlanStep
  {
    private int _BIPTimeCenter;
    private int _BIPTimeTolerance;
    private double _PulseStartAngle;
    private double _PulseWidthAngle;

    public int BIPTimeCenter { get => _BIPTimeCenter; set => _BIPTimeCenter = value; }
    public int BIPTimeTolerance { get => _BIPTimeTolerance; set => _BIPTimeTolerance = value; }
    public double PulseStartAngle { get => _PulseStartAngle; set => _PulseStartAngle = value; }
    public double PulseWidthAngle { get => _PulseWidthAngle; set => _PulseWidthAngle = value; }

    // Default constructor
    public CrTestPlanStepMeasureUIS() : base() { }

    // Copy constructor
    public CrTestPlanStepMeasureUIS(CrTestPlanStepMeasure ch)
    {
      // Copy properties from CrTestPlanStepMeasure to CrTestPlanStepMeasureUIS
      var properties = ch.GetType().GetProperties();
      // The loop starts at index 0, so every property in the reflection result is visited.
      // Every public property of the source's runtime type is copied by name.
      for (int i = 0; i < properties.Length; i++)
      {
        var prop = properties[i];
        // The lookup returns null if this type has no property of that name, and the next line
        // then throws.
        var destProp = GetType().GetProperty(prop.Name);
        // Values are assigned as they are, so reference-type values end up shared with the source
        // step.
        destProp.SetValue(this, prop.GetValue(ch, null), null);
      }
    }
  }
}
