/// <summary>
/// Holds two read-write piezo settings: one integer and one double.
/// </summary>
internal interface IPiezoSettings
{
    int TChargePiezo { get; set; }

    double UPiezo { get; set; }
}
