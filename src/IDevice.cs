/// <summary>
/// Names the numbered options that an interconnection command can carry, and defines the command
/// itself as a value that pairs one option with a module id and three integer parameters.
/// </summary>
internal enum InteconnectionOption
{
    TotalReset = 1,
    ResetChip = 2,
    AssignResources = 3,
    CANBaudrate = 4,
    CAN_ID = 5,
    AddADCSound = 6,
    WriteADCCorrectionFactor = 7,
    Delay = 8,
    RS_OUT_8 = 9,
    ReadSB = 10,
    ReadOut = 11,
    RS_OUT_16_Code = 12,
    RS_OUT_16_Vol = 13,
    /// <summary>
    /// No member has the value 14; casting 14 still gives an InteconnectionOption, but an unnamed
    /// one.
    /// </summary>
    Debug2 = 15,
    FWZL_Set_DA = 16,
    FWZL_Set_Code = 17,
    Vol_Set_DA = 18,
    Vol_Set_Code = 19,
    CodeCase600_1 = 20,
    CodeCase600_2 = 21,
    CodeCase600_3 = 22,
    CodeDA = 23,
    FWZL_Set_Vol_Start = 24,
    FWZL_Set_Vol = 25,
    FWZL_Set_Vol_End = 26,
    Mode_BOOST = 27,
    Mode_BIP = 28,
    Mode_BIP_Clear = 29,
    BIP_BeginningCurrent_Code = 30,
    BIP_BeginningCurrent_DA = 31,
    BIP_NormalVolage_Code = 32,
    BIP_NormalVolage_DA = 33,
    BIP_HoldCurrent_Code = 34,
    BIP_HoldCurrent_DA = 35,
    SOC_PowerDA = 36,
    C4001_TB_CurrentDA = 37,
    EnableDrive = 38,
    Attenuation = 39,
    RFPOUT = 40,
    RS_IN = 41,
    /// <summary>
    /// The values jump from 41 to 48, and none in between names an option.
    /// </summary>
    OutPut_Do = 48
}

/// <summary>
/// As a struct, each assignment or argument pass copies all five fields.
/// </summary>
internal struct InteconnectionCommand
{
    public int ModuleId;
    public InteconnectionOption Option;
    public int Parameter1;
    public int Parameter2;
    public int Parameter3;
}
