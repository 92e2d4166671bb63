namespace Cascade.Model
{
    /// <summary>Injector hardware; the pulse graph leaves VPR injectors out.</summary>
    public enum HardwareVersion
    {
        CR,
        VPR
    }

    /// <summary>ADC sampling frequencies a pulse curve poller can be set to.</summary>
    public enum ADCFrequencies
    {
        Frequency200 = 200
    }
}
