/*
 * Holds one target's pressure, pulse widths and curve for XML serialization, and looks up
 * pulse-offset limits from calibration data by pressure class. Both limit methods share one
 * dispatch: Pressure is matched against embedded constants to pick a base index, the pulse type's
 * enum value is added, and the sum indexes a table on a fresh CalibrationData.
 */
using System.Xml.Serialization;

namespace Cascade.Model.Coding.Bridelix
{
  public class Target : ITarget
  {
    private double _pilotPulseWidth;
    private double _mainPulseWidth;
    private int _pressure;
    private double _mdp;
    private TargetCurve _targetCurve;

    [XmlElement("Pressure")]
    public int Pressure
    {
      get { return _pressure; }
      set { _pressure = value; }
    }

    [XmlElement("PilotPulseWidth")]
    public double PilotPulseWidth
    {
      // Rounding happens on read, so the field keeps the exact value set, but callers and
      // serialized XML see the rounded number. For example, a stored 412.6 reads as 413, and since
      // Math.Round defaults to banker's rounding, 412.5 reads as 412.
      get { return System.Math.Round(_pilotPulseWidth); }
      set { _pilotPulseWidth = value; }
    }

    [XmlElement("MainPulseWidth")]
    public double MainPulseWidth
    {
      get { return System.Math.Round(_mainPulseWidth); }
      set { _mainPulseWidth = value; }
    }

    /// <summary>
    /// Excluded from XML, so MDP, Cal, Cof and Cvh are lost on a serialize/deserialize round trip
    /// and must be set again afterward.
    /// </summary>
    [XmlIgnore]
    public double MDP
    {
      get { return _mdp; }
      set { _mdp = value; }
    }

    /// <summary>Offset (Cal), slope (Cof) and start width (Cvh) of the measured flow line against
    /// the stored correction.</summary>
    [XmlIgnore] public double Cal { get; set; }
    [XmlIgnore] public double Cof { get; set; }
    [XmlIgnore] public double Cvh { get; set; }

    [XmlElement("TargetCurve")]
    public TargetCurve TargetCurve
    {
      get { return _targetCurve; }
      set { _targetCurve = value; }
    }

    /// <summary>
    /// The class selects a base row and the pulse type's enum value is added as an offset, so
    /// reordering BridelixTargetPulseType shifts every lookup. An unmatched class falls through to a
    /// fixed default instead of throwing.
    /// </summary>
    public double PulseOffsetNegativeLimit(BridelixTargetPulseType ptype)
    {
      // A new CalibrationData is built on every call, and no table is cached on the target.
      CalibrationData context = new CalibrationData();
      int mdp = Pressure;
      if ((mdp == EmbeddedData.GetInt(29)) || (mdp == EmbeddedData.GetInt(126)))
        return context.MaxLimits[EmbeddedData.GetInt(9) + (int)ptype];
      if (mdp == EmbeddedData.GetInt(34))
        return context.MaxLimits[EmbeddedData.GetInt(23) + (int)ptype];
      if (mdp == EmbeddedData.GetInt(21))
        return context.MaxLimits[EmbeddedData.GetInt(55) + (int)ptype];
      if ((mdp == EmbeddedData.GetInt(100)) || (mdp == EmbeddedData.GetInt(35)) || (mdp == EmbeddedData.GetInt(56)))
        return context.MaxLimits[EmbeddedData.GetInt(22) + (int)ptype];
      else return EmbeddedData.GetDouble(0);
    }

    /// <summary>
    /// Mirrors PulseOffsetNegativeLimit with the same pressure classes, base indices and default,
    /// but reads MinLimits instead of MaxLimits.
    /// </summary>
    public double PulseOffsetPositiveLimit(BridelixTargetPulseType ptype)
    {
      CalibrationData context = new CalibrationData();
      int mdp = Pressure;
      if ((mdp == EmbeddedData.GetInt(29)) || (mdp == EmbeddedData.GetInt(126)))
        return context.MinLimits[EmbeddedData.GetInt(9) + (int)ptype];
      if (mdp == EmbeddedData.GetInt(34))
        return context.MinLimits[EmbeddedData.GetInt(23) + (int)ptype];
      if (mdp == EmbeddedData.GetInt(21))
        return context.MinLimits[EmbeddedData.GetInt(55) + (int)ptype];
      if ((mdp == EmbeddedData.GetInt(100)) || (mdp == EmbeddedData.GetInt(35)) || (mdp == EmbeddedData.GetInt(56)))
        return context.MinLimits[EmbeddedData.GetInt(22) + (int)ptype];
      else return EmbeddedData.GetDouble(0);
    }
  }
}
