/// <summary>
/// Holds a charge profile's settings as read-write properties (six doubles and two integers), which
/// IBipSettings also inherits.
/// </summary>
internal interface IChargeProfile
{
    double UClose { get; set; }

    double UNorm { get; set; }

    double UBoost { get; set; }

    double IBoost { get; set; }

    double IBeginning { get; set; }

    double IHold { get; set; }

    int TBeginningMax { get; set; }

    int TMinHold { get; set; }
}
