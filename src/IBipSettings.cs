/// <summary>
/// Extends the charge profile, so implementers must also supply every charge value.
/// </summary>
internal interface IBipSettings : IChargeProfile
{
    int BIPFangWindow { get; set; }

    int BIPVoltage { get; set; }

    int BIPCalulcationWindow { get; set; }

    /// <summary>
    /// No profile of this program holds a start for the BIP capture window: it starts with the
    /// pulse.
    /// </summary>
    int WindowStart => 0;
}
