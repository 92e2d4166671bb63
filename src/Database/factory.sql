-- Factory database: the tables and columns the program reads, made empty when the file is
-- missing. The same schema serves the corrections database under the user's profile.

-- Corrections (F9) of steps and pulse profiles.
CREATE TABLE IF NOT EXISTS cor_correction (
    CorrectionID INTEGER PRIMARY KEY AUTOINCREMENT,
    CorrectionsObjectID INTEGER NOT NULL,
    CorrectionType INTEGER NOT NULL,
    CorrelationValue REAL NOT NULL
);

-- Siemens injectors and their plans.
CREATE TABLE IF NOT EXISTS Injectors (
    ID INTEGER PRIMARY KEY, Branch TEXT, Deleted TEXT DEFAULT '0', Date TEXT, Name TEXT, TBody REAL,
    PartNumber TEXT, Code TEXT DEFAULT '', Type INTEGER DEFAULT 0, BindingValue INTEGER DEFAULT 0
);
CREATE TABLE IF NOT EXISTS TestPlanSettings (PlanReference TEXT);
CREATE TABLE IF NOT EXISTS CodingData (PlanReference TEXT);

-- Fenberen injectors, their plans and the sweep steps of each plan.
CREATE TABLE IF NOT EXISTS t_universal_serie_170ky (
    id INTEGER PRIMARY KEY, db_creation_date TEXT, dl_voiture TEXT, dl_mec_name TEXT, dl_db_code INTEGER, appversion INTEGER
);
CREATE TABLE IF NOT EXISTS t_universal_testplan (injector_id INTEGER, testplan_name TEXT);
CREATE TABLE IF NOT EXISTS rTestSection (id INTEGER PRIMARY KEY, TestplanName TEXT, TestplanId TEXT);
CREATE TABLE IF NOT EXISTS rSweepStep (
    SectionId INTEGER, SweepStepIndex INTEGER, NozzleId INTEGER, RepetitionCount INTEGER, InjectorCount INTEGER,
    SignalType TEXT, C1InMicroSeconds REAL DEFAULT 0, C3InMicroSeconds REAL DEFAULT 0, C4InMicroSeconds REAL DEFAULT 0,
    C5InMicroSeconds REAL DEFAULT 0, C7InMicroSeconds REAL DEFAULT 0,
    SprayCode TEXT DEFAULT '', PulseSectionDescription TEXT DEFAULT '', PulseWidthMicroSeconds REAL DEFAULT 0,
    QuantityInMilliGrams REAL DEFAULT 0, CalibratedPulseWidthMicroSeconds REAL DEFAULT 0,
    CalibratedQuantityInMilliGrams REAL DEFAULT 0, SecondPulseWidthMicroSeconds REAL DEFAULT 0,
    SecondQuantityInMilliGrams REAL DEFAULT 0
);
-- Valderia RS plans: the nozzles of a plan and its coding, matched by calibration bias.
CREATE TABLE IF NOT EXISTS rNozzle (TestplanId TEXT, Position INTEGER, CalibrationBias INTEGER);
CREATE TABLE IF NOT EXISTS rCoding (TestplanId TEXT, CalibrationBias INTEGER);

-- Pulse profiles.
CREATE TABLE IF NOT EXISTS siemens_injectors_piezo_profiles (
    row_id INTEGER PRIMARY KEY, name TEXT, PulseProfileType INTEGER, profile_id INTEGER, p_start INTEGER,
    p_low_pressure INTEGER DEFAULT 0, u_low_pressure INTEGER DEFAULT 0, p_high_pressure INTEGER DEFAULT 0,
    u_high_pressure INTEGER DEFAULT 0, u_start REAL, u_piezo REAL DEFAULT 0, i_piezo REAL, t_charge_piezo INTEGER DEFAULT 0,
    pulse_width_voltage_ratio REAL DEFAULT 0,
    PENERGY_1 INTEGER DEFAULT 0, TENERGY_1 INTEGER, PENERGY_2 INTEGER, TENERGY_2 INTEGER, PCHARGE_1 INTEGER, TCHARGE_1 INTEGER,
    PCHARGE_2 INTEGER, TCHARGE_2 INTEGER, TDISCHARGE_1 INTEGER, TCHARGE_3 INTEGER, UPIEZO REAL
);
CREATE TABLE IF NOT EXISTS user_injectors_profiles (
    profile_id INTEGER PRIMARY KEY, profile_type INTEGER, l_pressure_1 REAL, l_quantity_1 REAL, l_pressure_2 REAL,
    l_quantity_2 REAL, c_pressure_1 REAL, c_quantity_1 REAL, c_pressure_2 REAL, c_quantity_2 REAL, d_quantity_1 REAL,
    c_quantity_3 REAL, t_close INTEGER, delay REAL, delta_q_min REAL, t_offset INTEGER, t_offset_2 INTEGER,
    t_arrival_max INTEGER, i_hold REAL, u_norm REAL, active_type INTEGER, u_boost REAL
);
-- The UIS user profiles' values (CrPulseProfileUserUIS), by the profile_id of their row above.
CREATE TABLE IF NOT EXISTS user_uis_profiles (
    xml_id INTEGER PRIMARY KEY, Type_id INTEGER, Ical_index INTEGER, BankNo INTEGER, Phase1_current INTEGER,
    Phase2_current INTEGER, Phase3_current INTEGER, PCA_isc INTEGER, PCA_v INTEGER, Name TEXT
);
CREATE TABLE IF NOT EXISTS PulseProfile (PulseProfileID INTEGER PRIMARY KEY, PulseProfileType INTEGER, Description TEXT);
CREATE TABLE IF NOT EXISTS PulseProfileSolenoid (
    PulseProfileID INTEGER PRIMARY KEY, NormVoltageCriticalSingleDischarge REAL, BoostVoltageCriticalSingleDischarge REAL,
    Boost2VoltageCriticalSingleDischarge REAL, BeginningCurrentCriticalSingleDischarge REAL,
    HoldCurrentCriticalSingleDischarge REAL, MaxTimeCriticalSingleDischarge INTEGER, MinHoldTimeCriticalSingleDischarge INTEGER
);
CREATE TABLE IF NOT EXISTS Injektortestdaten (Injektortestdaten_ID INTEGER PRIMARY KEY, ID INTEGER);
CREATE TABLE IF NOT EXISTS CRProfil (
    Injektortestdaten_ID INTEGER, Nummer TEXT,
    Parameter_Wert0 TEXT, Parameter_a_Wert0 TEXT, Parameter_b_Wert0 TEXT, Parameter_c_Wert0 TEXT, Parameter_d_Wert0 TEXT, Parameter_e_Wert0 TEXT, Parameter_h_Wert0 TEXT, Parameter_Wert1 TEXT, Parameter_a_Wert1 TEXT, Parameter_b_Wert1 TEXT, Parameter_c_Wert1 TEXT, Parameter_d_Wert1 TEXT, Parameter_e_Wert1 TEXT, Parameter_h_Wert1 TEXT, Parameter_Wert2 TEXT, Parameter_a_Wert2 TEXT, Parameter_b_Wert2 TEXT, Parameter_c_Wert2 TEXT, Parameter_d_Wert2 TEXT, Parameter_e_Wert2 TEXT, Parameter_h_Wert2 TEXT, Parameter_Wert3 TEXT, Parameter_a_Wert3 TEXT, Parameter_b_Wert3 TEXT, Parameter_c_Wert3 TEXT, Parameter_d_Wert3 TEXT, Parameter_e_Wert3 TEXT, Parameter_h_Wert3 TEXT, Parameter_Wert4 TEXT, Parameter_a_Wert4 TEXT, Parameter_b_Wert4 TEXT, Parameter_c_Wert4 TEXT, Parameter_d_Wert4 TEXT, Parameter_e_Wert4 TEXT, Parameter_h_Wert4 TEXT, Parameter_Wert5 TEXT, Parameter_a_Wert5 TEXT, Parameter_b_Wert5 TEXT, Parameter_c_Wert5 TEXT, Parameter_d_Wert5 TEXT, Parameter_e_Wert5 TEXT, Parameter_h_Wert5 TEXT, Parameter_Wert6 TEXT, Parameter_a_Wert6 TEXT, Parameter_b_Wert6 TEXT, Parameter_c_Wert6 TEXT, Parameter_d_Wert6 TEXT, Parameter_e_Wert6 TEXT, Parameter_h_Wert6 TEXT, Parameter_Wert7 TEXT, Parameter_a_Wert7 TEXT, Parameter_b_Wert7 TEXT, Parameter_c_Wert7 TEXT, Parameter_d_Wert7 TEXT, Parameter_e_Wert7 TEXT, Parameter_h_Wert7 TEXT, Parameter_Wert8 TEXT, Parameter_a_Wert8 TEXT, Parameter_b_Wert8 TEXT, Parameter_c_Wert8 TEXT, Parameter_d_Wert8 TEXT, Parameter_e_Wert8 TEXT, Parameter_h_Wert8 TEXT, Parameter_Wert9 TEXT, Parameter_a_Wert9 TEXT, Parameter_b_Wert9 TEXT, Parameter_c_Wert9 TEXT, Parameter_d_Wert9 TEXT, Parameter_e_Wert9 TEXT, Parameter_h_Wert9 TEXT, Parameter_Wert10 TEXT, Parameter_a_Wert10 TEXT, Parameter_b_Wert10 TEXT, Parameter_c_Wert10 TEXT, Parameter_d_Wert10 TEXT, Parameter_e_Wert10 TEXT, Parameter_h_Wert10 TEXT, Parameter_Wert11 TEXT, Parameter_a_Wert11 TEXT, Parameter_b_Wert11 TEXT, Parameter_c_Wert11 TEXT, Parameter_d_Wert11 TEXT, Parameter_e_Wert11 TEXT, Parameter_h_Wert11 TEXT, Parameter_Wert12 TEXT, Parameter_a_Wert12 TEXT, Parameter_b_Wert12 TEXT, Parameter_c_Wert12 TEXT, Parameter_d_Wert12 TEXT, Parameter_e_Wert12 TEXT, Parameter_h_Wert12 TEXT, Parameter_Wert13 TEXT, Parameter_a_Wert13 TEXT, Parameter_b_Wert13 TEXT, Parameter_c_Wert13 TEXT, Parameter_d_Wert13 TEXT, Parameter_e_Wert13 TEXT, Parameter_h_Wert13 TEXT, Parameter_Wert14 TEXT, Parameter_a_Wert14 TEXT, Parameter_b_Wert14 TEXT, Parameter_c_Wert14 TEXT, Parameter_d_Wert14 TEXT, Parameter_e_Wert14 TEXT, Parameter_h_Wert14 TEXT, Parameter_Wert15 TEXT, Parameter_a_Wert15 TEXT, Parameter_b_Wert15 TEXT, Parameter_c_Wert15 TEXT, Parameter_d_Wert15 TEXT, Parameter_e_Wert15 TEXT, Parameter_h_Wert15 TEXT, Parameter_f_Wert TEXT, Parameter_g_Wert TEXT, Parameter17_Wert TEXT
);

-- Bridelix and VDO UIS: the maker's project, its plans and its serial lists; the UIS pulse profiles.
CREATE TABLE IF NOT EXISTS Project (ProjectId INTEGER PRIMARY KEY);
-- (TestPlan also holds the iArt plan sheets of each series: SQLite names are not case-sensitive.)
CREATE TABLE IF NOT EXISTS TestPlan (
    TestPlanId INTEGER, TestPlanName TEXT, ProjectId INTEGER, KMID INTEGER, KMID_Serie TEXT, Filename TEXT, Filepath TEXT
);
CREATE TABLE IF NOT EXISTS serialschange (
    id INTEGER, ProjectId INTEGER, customer TEXT, serialno TEXT, date TEXT, testplanno INTEGER, "Part No." TEXT, gradeCode REAL
);
CREATE TABLE IF NOT EXISTS serialschangebx (id INTEGER, serialno TEXT, serialSuffix TEXT DEFAULT '', testplanno INTEGER, "Part No." TEXT);
CREATE TABLE IF NOT EXISTS PPSDATA (
    KZ_Profilart TEXT, Nr INTEGER, Init_UClose REAL, Init_UNom REAL, EV_Uboost REAL, EV_Iboost REAL, StepIni_Ion REAL, EV_Ihold REAL
);

-- The Petrol user profiles the plan editor lists (PrInjectorUser.GetProfilesList reads
-- tblPulseProfiles and the injector's Id, 0 for the editor's); their values are in the next table.
CREATE TABLE IF NOT EXISTS tblPulseProfiles0 (Id INTEGER PRIMARY KEY, ProfileType INTEGER, Name TEXT);

-- Petrol user pulse profiles (PrPulseProfileUser).
CREATE TABLE IF NOT EXISTS user_pulse_profiles (
    profile_id INTEGER PRIMARY KEY, pulse_profile_type INTEGER, name TEXT, u_close REAL, second_low_voltage REAL,
    second_high_voltage REAL, second_boost_current REAL, second_first_current REAL, second_hold_current REAL,
    second_beginning_time INTEGER
);

-- Petrol pulse profiles, found by characteristic and BIP window.
CREATE TABLE IF NOT EXISTS PulseProfilePetrol (
    CHAR_PPROF TEXT, BIP_PPROF INTEGER, CFP_PPROF TEXT, UNORM_PPROF REAL, UBOOST_PPROF REAL, IBOOST_PPROF REAL,
    IBEGINN_PPROF REAL, IHOLD_PPROF REAL, TBEGINNMAX_PPROF INTEGER
);

-- Valderia plans: the steps of each test, its code and its method.
-- (Testplans and Teststeps also hold the petrol 6 bar plans and their loop steps.)
CREATE TABLE IF NOT EXISTS TestPlans (
    TestPlanID INTEGER PRIMARY KEY, TP_ID INTEGER, TP_Name TEXT, Injector_Code TEXT, Regulator TEXT, Injector_Type TEXT,
    Injector_ID INTEGER
);
CREATE TABLE IF NOT EXISTS Tests (TestID INTEGER PRIMARY KEY, TestCodeID INTEGER, MethodID INTEGER, TestPlanID INTEGER);
CREATE TABLE IF NOT EXISTS TestCodes (TestCodeID INTEGER PRIMARY KEY, Code TEXT, Units TEXT);
CREATE TABLE IF NOT EXISTS Methods (MethodID INTEGER PRIMARY KEY, MethodName TEXT);
CREATE TABLE IF NOT EXISTS TestSteps (
    TestStepID INTEGER PRIMARY KEY, TestID INTEGER, Description TEXT, MeasureLower REAL DEFAULT -1, MeasureLowerStat REAL DEFAULT -1,
    MeasureUpper REAL DEFAULT 0, MeasureUpperStat REAL DEFAULT 0, Repeat REAL DEFAULT 1, Duration REAL DEFAULT 0,
    DurationStat REAL DEFAULT 0, InjectionDwell REAL DEFAULT -1, InjectionDwellStat REAL DEFAULT -1, SOI REAL DEFAULT 0,
    SOIStat REAL DEFAULT 0, Pulse2 INTEGER DEFAULT 0, TS_ID INTEGER, Step_Name TEXT, LS REAL DEFAULT 0, LW REAL DEFAULT 0,
    LR INTEGER DEFAULT 0, B_energised BOOLEAN DEFAULT 0, B_ontime REAL DEFAULT 0, B_deontime REAL DEFAULT 0, Info TEXT,
    Testplan TEXT, Testplan_UniqueID INTEGER
);

-- VDO UIS plans, their steps and the names of their assembly groups and preparation benches.
CREATE TABLE IF NOT EXISTS VDOUISTestplans (TestplanID INTEGER);
CREATE TABLE IF NOT EXISTS VDOUISTestplanSteps (
    TestplanType TEXT, TestplanID INTEGER, StepNumber INTEGER, FlowQBaseline REAL DEFAULT 0, Measure REAL DEFAULT 0,
    ForwardFlow REAL DEFAULT 0, MinimalFlow REAL DEFAULT 0, ControlGasPressure REAL DEFAULT 0, VTram REAL DEFAULT 0,
    Injector INTEGER DEFAULT 0, InjectorsRButtons TEXT DEFAULT '', AssemblyGroupType INTEGER, PreparationStand INTEGER
);
CREATE TABLE IF NOT EXISTS VDOUISAssemblyGroups (Type INTEGER, Name TEXT);
CREATE TABLE IF NOT EXISTS VDOUISBenches (Type INTEGER, Name TEXT);
CREATE TABLE IF NOT EXISTS CrProfilePulses (ProfileName TEXT, ProfileNo INTEGER, TCharge_us INTEGER, U_V REAL, CrPulseProfileType INTEGER);

-- Valderia solenoid pulse profiles, where each is used, and the RS flow adjustments of each use.
CREATE TABLE IF NOT EXISTS CrPulseProfileValderiaSolenoid (
    ID INTEGER PRIMARY KEY, Timestamp TEXT, Archived INTEGER DEFAULT 0, FuelFlowTemperature REAL DEFAULT 0,
    FuelFlowTemperatureCalculated REAL DEFAULT 0, HighPressureFuelPumpOffsetBase REAL DEFAULT 0, EnergyOffsetQC REAL DEFAULT 0,
    DampingForceInverseBase REAL DEFAULT 0, InjectionQuantityOffset REAL DEFAULT 0, BarrelFrictionForce REAL DEFAULT 0,
    ProtectionLimitDeviation REAL DEFAULT 0, ProtectionLimitMaxQuantity REAL DEFAULT 0, CorrectionUsed INTEGER DEFAULT 0,
    CorrectionType INTEGER DEFAULT 0, Description TEXT, UNormal REAL, UNegative REAL, UBoost REAL, IBoost REAL, IBeginning REAL,
    IHold REAL, TBeginningMax INTEGER, TMinHold INTEGER, ShiftingValue REAL DEFAULT 0
);
CREATE TABLE IF NOT EXISTS CrPulseProfileUsageMap (ID INTEGER PRIMARY KEY, CrPulseProfileID INTEGER);
CREATE TABLE IF NOT EXISTS FlowCorrectionValderiaRS (
    CrPulseProfileUsageMapID INTEGER, MinFlow REAL, MaxFlow REAL, RSMinFlow REAL, RSMaxFlow REAL, MinPressure INTEGER,
    MaxPressure INTEGER, X0 REAL DEFAULT 0, X1 REAL DEFAULT 0, Y0 REAL DEFAULT 0, Y1 REAL DEFAULT 0, XOffset REAL DEFAULT 0,
    YOffset REAL DEFAULT 0
);

-- Bosch: the plan count and the injectors of the maker (named with its Id, 0); the new series.
CREATE TABLE IF NOT EXISTS TestPlanInjector0 (TestPlanInjName_S INTEGER);
CREATE TABLE IF NOT EXISTS ISAInjector0 (
    ISA_ITypeID INTEGER, ISA_IStatus INTEGER, ISA_Correction INTEGER DEFAULT 0, ISA_ClassCode INTEGER DEFAULT 0, ISA_CODE TEXT,
    ISA_IMA INTEGER DEFAULT 0, ISA_CQMin REAL DEFAULT 0, ISA_RankMinFlow TEXT, ISA_RankMaxFlow TEXT, ISA_DESC TEXT
);
CREATE TABLE IF NOT EXISTS InjectorsBoschNew (
    Name TEXT, SerialNumber TEXT, SerialNumberLength INTEGER, CodeType INTEGER DEFAULT 0, Checked INTEGER DEFAULT 0,
    IMAInjectorCalibFile TEXT DEFAULT '', IMAInjectorCalibFlow INTEGER DEFAULT 0, TempCompensationIntercept2 REAL DEFAULT 0,
    TempCompensationSlope2 REAL DEFAULT 0, Model2 TEXT DEFAULT ''
);
-- Bosch tests and plan steps; the Bosch solenoid pulse profiles; the new series' plans (by
-- injector key), their steps and the applications (calibration files) the steps name.
CREATE TABLE IF NOT EXISTS InjectorTests (inj_id INTEGER, CYUS INTEGER, Date TEXT);
CREATE TABLE IF NOT EXISTS TestPlan1 (IMA_ID SINGLE, IMA_Code TEXT, IMA_Name TEXT, IMA_IsEnabled BOOLEAN, Kunststoffhouder INTEGER);
CREATE TABLE IF NOT EXISTS pulse_profile_data (
    profile_name TEXT, profile_id INTEGER, u_norm REAL, u_boost REAL, i_boost REAL, i_beginning REAL, i_hold REAL,
    t_beginning_max INTEGER, t_min_hold INTEGER, start_set_id INTEGER, end_set_id INTEGER
);
CREATE TABLE IF NOT EXISTS TestPlansBoschNew (Injector_UID INTEGER, TEST_SUB_TYPE_UID INTEGER);
CREATE TABLE IF NOT EXISTS TestStepsBoschNew (
    EventIndex INTEGER, EventID INTEGER, EventMessage TEXT, Application INTEGER, Temperature INTEGER, FuelGalleryPressure INTEGER,
    DefaultFuelGalleryPressure INTEGER, BipCalibrationStep1FuelGalleryPressureChange INTEGER, BipCalibrationStep1BitMaskBytes BLOB,
    BipCalibrationStep1ValuePlusBytes BLOB, BipCalibrationStep1ValueMinusBytes BLOB, BipCalibrationStep1NumberOfMeasurements INTEGER,
    BipCalibrationStep2BitMaskBytes BLOB, BipCalibrationStep2ValueBytes BLOB, BipCalibrationStep3StartCurrent REAL,
    BipCalibrationStep3CurrentStep REAL, BipCalibrationStep3NumberOfSteps INTEGER, BipCalibrationStep4BitMaskBytes BLOB,
    BipCalibrationStep4ValueBytes BLOB, BipCalibrationStep4FlowRate REAL, BipCalibrationStep4MeasurementTime INTEGER,
    BipCalibrationStep4FlowTolerance REAL, BipCalibrationStep4NumberOfTestPoints INTEGER, BipMeasurementException REAL,
    BipMeasurementBitMaskBytes BLOB, BipMeasurementValueBytes BLOB, BipMeasurementMinQbr REAL, BipMeasurementMaxQbr REAL,
    BipMeasurementNumberOfBits INTEGER, BipMeasurementBypassState INTEGER, BipMeasurementRbfadBasedConditioning INTEGER,
    AciAnalysisType INTEGER, AciAdjustmentType INTEGER, AciMeasurementBitMaskBytes BLOB, AciMeasurementValueBytes BLOB,
    AciMeasurementTimeout INTEGER, LtaCodingBitMaskBytes BLOB, LtaCodingValueBytes BLOB, LtaDeviationLimit REAL, LtaPulseTestType INTEGER,
    LtaStartCorrection REAL, LtaEndCorrection REAL, LtaStartPulseWidth INTEGER, LtaEndPulseWidth INTEGER, LtaPulseWidth INTEGER,
    LtaRailPressureDependentMeasurement INTEGER, LtaNumberOfPulsewidthMeasurements INTEGER, LtaNumberOfOffsetflowMeasurements INTEGER,
    LtaRailPressureIncrement INTEGER, TriggerTimeout INTEGER, WriteIuvaData INTEGER, IuvaDataBitMaskBytes BLOB, IuvaDataValueBytes BLOB,
    ReadEtgData INTEGER, AddInjectorTemperatureOffset REAL DEFAULT 0, AddFluidTemperatureOffset REAL DEFAULT 0,
    AddBipMeasurementTemperatureOffset REAL DEFAULT 0, StartNofCycle INT, EndNofCycle INT, AssignResultToNofCycle INT, Leakrate REAL,
    NumberOfDrops INTEGER, FuelLubricationIndication INTEGER, ProposedTemp1 REAL, ProposedTemp2 REAL, MeasuredTemp REAL, NetOil TEXT,
    NetOilCorrelation TEXT, MaxMinViscosity TEXT, TargetFile1 TEXT DEFAULT '', TargetFile2 TEXT DEFAULT '', TargetFile3 TEXT DEFAULT ''
);
CREATE TABLE IF NOT EXISTS Applications ("Index" INTEGER, FileName TEXT);

-- Bridelix: the injectors of each test stand, their plans (C2I program steps, C4I steps), the
-- injectors that have results or pending plans, and the solenoid pulse settings.
CREATE TABLE IF NOT EXISTS CrInjectorBridelix (IQA INTEGER, IQCode TEXT, REF TEXT, O INTEGER, E_Min INTEGER, E_Max INTEGER, I_Min INTEGER, D TEXT);
CREATE TABLE IF NOT EXISTS CrInjectorBridelixC3i (
    IQA INTEGER, IQCode TEXT, REF TEXT, O INTEGER, E_Min INTEGER, D TEXT, Origine REAL, P2_CMin REAL, P2_CMax REAL, P4_CMin REAL,
    P4_CMax REAL, Q1_P3 REAL, Q2_P3 REAL, Q3_P3 REAL, Q4_P3 REAL, Q0_P4 REAL, Q1_P4 REAL, Q2_P4 REAL, Q3_P4 REAL, Q4_P4 REAL
);
CREATE TABLE IF NOT EXISTS CrInjectorBridelixC4i (
    IQA INTEGER, IQCode TEXT, REF TEXT, O INTEGER, E_Min INTEGER, D TEXT, Origine REAL, P2_CMin REAL, P2_CMax REAL, P4_CMin REAL,
    P4_CMax REAL, P5_CMin REAL, P5_CMax REAL, Q1_P3 REAL, Q2_P3 REAL, Q3_P3 REAL, Q4_P3 REAL, Q1_P4 REAL, Q2_P4 REAL, Q3_P4 REAL,
    Q4_P4 REAL, Q1_P5 REAL, Q2_P5 REAL, Q3_P5 REAL, Q4_P5 REAL
);
CREATE TABLE IF NOT EXISTS CrInjectorBridelixOthers (IQA INTEGER, IQCode TEXT, REF TEXT, TestStand TEXT);
CREATE TABLE IF NOT EXISTS IQResults (InjectorId INTEGER, Programm TEXT, Optionen TEXT);
CREATE TABLE IF NOT EXISTS PendingC3ITestPlans (InjectorId INTEGER);
CREATE TABLE IF NOT EXISTS CR_MeasurementAmbiancePressure (InjectorId INTEGER);
CREATE TABLE IF NOT EXISTS ProgSchritt (
    Programm TEXT, Optionen TEXT, Nr INTEGER, "Sprungzl." INTEGER, Typ TEXT, VK TEXT, Sol REAL DEFAULT 0, Sollwert REAL DEFAULT 0,
    Steuerzeit INTEGER, "Grenzwert Max" INTEGER
);
CREATE TABLE IF NOT EXISTS StepCA (
    plan_name TEXT, plan_id INTEGER, nr INTEGER, original TEXT, Tagging TEXT DEFAULT '', value REAL DEFAULT 0, "limit" REAL DEFAULT 0,
    decimals INTEGER DEFAULT 0, channel INTEGER DEFAULT 0
);
CREATE TABLE IF NOT EXISTS CrPulseProfileSettingsBridelixSolenoid (PartNo TEXT, UNorm INTEGER, IBeginning REAL, IHold REAL, TBeginningMax INTEGER);

-- HEUI injectors.
CREATE TABLE IF NOT EXISTS t_1_0_injector_master (
    WRITING_DATE TEXT, SUPPLIER_ZEXEL_NUMBER TEXT, MANUFACTURING_ID_ZEXEL TEXT, KEY_CODE_OBSOLETE INTEGER, MAJOR_VERSION INTEGER
);

-- iArt: the series of each maker and the pulse profiles (the plan sheets are in TestPlan).
CREATE TABLE IF NOT EXISTS Serie (
    KMID INTEGER, KMID_Manufacturer INTEGER, Code TEXT, Label TEXT, cam_timings_offset_low INTEGER DEFAULT 0, IsSensingAIS INTEGER DEFAULT 0
);
CREATE TABLE IF NOT EXISTS PulseProfiles (
    IID INTEGER, SpecialInjectAddControlVariate REAL, SpecialInjectAddValue REAL, SpecialInjectMaxTBeginning INTEGER,
    TestResultProcessingStrategy INTEGER, TSoeAbs INTEGER, SecondPulseProfileID INTEGER, IMinValidity INTEGER, OffsetST INTEGER
);

-- Catepillar UIS: the injectors, the description and steps of each plan, the pulse profile of each plan.
CREATE TABLE IF NOT EXISTS Testplan_Header (ID INTEGER, Core_ID INTEGER, Serial_Number TEXT, Draft_Name TEXT, Version INTEGER, Date TEXT);
CREATE TABLE IF NOT EXISTS Testplan_Info (
    TESTPLAN_ID INTEGER, TESTPLAN_ERROR TEXT, TOOL_NAME TEXT, TOOL_NAME_LINE TEXT, TOOL_NAME_STATION TEXT, FAM_LEVEL1 TEXT,
    FAM_LEVEL2 TEXT, FAM_LEVEL3 TEXT, TESTPLAN_STATUS TEXT, TESTP_TYPE TEXT, DESC_TESTPLAN TEXT
);
CREATE TABLE IF NOT EXISTS Testplan_Step (
    TESTPLAN_ID INTEGER, TESTPLAN_STEP_ID INTEGER, DATA_TYPE INTEGER, DESCRIPTION TEXT, MIN_ANALOG REAL DEFAULT 0,
    MAX_ANALOG REAL DEFAULT 0, MIN_ANALOG_2 REAL DEFAULT 0, MAX_ANALOG_2 REAL DEFAULT 0, MIN_COMPENSATION REAL DEFAULT 0,
    MAX_COMPENSATION REAL DEFAULT 0, STEP_SUBTYPE INTEGER
);
CREATE TABLE IF NOT EXISTS pulse_profile_gen1_catepillar_uis_calc (
    id_test_plan INTEGER, t_beginning_y REAL, t_beginning_x REAL, t_drop_y REAL, t_drop_x REAL, t_beginning_max REAL, t_hold_max REAL
);

-- Valderia maker (CrManufacturerValderia): its five injector lists. The RS and Other plans of a
-- list's TPID are the rTestSection and TestPlans rows of that ID.
CREATE TABLE IF NOT EXISTS ValderiaIntroductionList ("Label on injector" TEXT, ReferenceID INTEGER);
CREATE TABLE IF NOT EXISTS ValderiaMasterCIDList (
    "Label on injector" TEXT, ReferenceID INTEGER, Hardware TEXT, "Cam drive injection" TEXT, TPID INTEGER, "Code type" TEXT,
    "Number of cylinder" TEXT, "Introduction date" TEXT
);
CREATE TABLE IF NOT EXISTS ValderiaRISList (
    "Label on injector" TEXT, ReferenceID INTEGER, "Injector type" TEXT, PulseProfileManufacturerID INTEGER, "Test plan" INTEGER,
    CylindersCount TEXT, Date TEXT, Code INTEGER
);
CREATE TABLE IF NOT EXISTS ValderiaRISCidAtXQueryList (
    "Injector name" TEXT, ReferenceID INTEGER, Hardware TEXT, "Cam drive injection" TEXT, TPID INTEGER, "Code type" TEXT,
    "Number of cylinder" TEXT, "Introduction date" TEXT
);
CREATE TABLE IF NOT EXISTS ValderiaRISAssoList ("Label on injector" TEXT, ReferenceID INTEGER);
