namespace Cascade.Model.Testplans.Valderia
{
    /// <summary>
    /// The hardware a Valderia injector of the factory lists runs on, with the pulse profile its
    /// list names for it (see ValderiaPulseProfileType).
    /// </summary>
    public abstract class CrHardware
    {
        public int PulseProfileID { get; set; }
    }

    /// <summary>
    /// Common rail hardware (the lists' "CR").
    /// </summary>
    public class CrHardwareCR : CrHardware
    {
    }

    /// <summary>
    /// Valderia's own hardware (every other entry of the lists).
    /// </summary>
    public class CrHardwareValderia : CrHardware
    {
    }
}
