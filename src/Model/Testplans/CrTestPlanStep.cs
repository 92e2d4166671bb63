/*
 * Holds the settings a test plan step can carry, and turns a step into a step of another kind. The
 * step kinds named in the XmlInclude attributes can be stored through CrTestPlanStep references,
 * and XmlSerializer still writes and reads each one as its concrete kind. CreateMatchingStep
 * builds a fresh step of a given kind that carries only the name and a few flow values. ConvertTo
 * copies every public read-write property into the new kind. A corrections object is attached
 * either empty through CreateCorrectionObject or from the database through LoadCorrectionObject,
 * and its change notifications are passed on as CorrectionsObjectChangedEvent with this step as
 * sender.
 */
using Cascade.Model.Testplans.Valderia;

using System;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Cascade.Model.Testplans
{
    // XmlSerializer learns the derived kinds only from this list. When a plan holds a step through
    // a CrTestPlanStep reference, the serializer writes the concrete kind as an xsi:type and reads
    // it back as that kind. A derived kind not named here cannot be serialized through such a
    // reference.
    [XmlInclude(typeof(CrTestPlanStepPrepare))]
    [XmlInclude(typeof(CrTestPlanStepMeasure))]
    [XmlInclude(typeof(CrTestPlanStepValderiaMeasureWidth))]
    [XmlInclude(typeof(CrTestPlanStepValderiaMeasureMDP))]
    [XmlInclude(typeof(CrTestPlanStepPrepareUIS))]
    [XmlInclude(typeof(CrTestPlanStepPrepare4pinUIS))]
    [XmlInclude(typeof(CrTestPlanStepMeasureUIS))]
    [XmlInclude(typeof(CrTestPlanStepMeasure4pinUIS))]
    [XmlInclude(typeof(CrTestPlanStepMeasureBosch))]
    [XmlInclude(typeof(CrTestPlanStepSiemensCoding))]
    [XmlInclude(typeof(CrTestPlanStepTemperatureCheck))]
    [XmlInclude(typeof(CrTestPlanStepValveTest))]
    [XmlInclude(typeof(CrTestPlanStepCleanRun))]
    [XmlInclude(typeof(CrTestPlanStepInjectorConditioning))]
    [XmlInclude(typeof(CrTestPlanStepFenberen))]
    [XmlInclude(typeof(CrTestPlanStepMainInjection))]
    [XmlInclude(typeof(CrTestPlanStepReset))]
    [XmlInclude(typeof(CrTestPlanStepBoschHV))]
    [XmlInclude(typeof(CrTestPlanStepReload))]
    [XmlInclude(typeof(CrTestPlanStepDelay))]
    [XmlInclude(typeof(CrTestPlanStepRetrieve))]
    [XmlInclude(typeof(CrTestPlanStepException))]
    [XmlInclude(typeof(CrTestPlanStepDME))]
    [XmlInclude(typeof(CrTestPlanStepiArtA))]
    [XmlInclude(typeof(CrTestPlanStepiArtB))]
    [XmlInclude(typeof(BoschUIS.CrTestPlanStepBoschUIS))]
    [XmlInclude(typeof(StepNoDelta))]
    [XmlInclude(typeof(StepMeasureFlowOpen))]
    [XmlInclude(typeof(StepMeasureFlowClosed))]
    [XmlInclude(typeof(StepToComeBack))]
    [XmlInclude(typeof(StepLeakage))]
    [XmlInclude(typeof(StepLeakageVacuum))]
    [XmlInclude(typeof(StepCoding))]
    [XmlInclude(typeof(StepMeasureRamp))]
    public class CrTestPlanStep : ICrTestPlanStep, ICorrectionsTargetInterface, ICrTestPlanStepSolenoidPulse
    {
        #region ICrTestStep Interface

        // Raised by CorrectionsObjectChangedHandler whenever the attached corrections object
        // reports a change, so listeners follow corrections through the step instead of
        // subscribing to each corrections object.
        public event EventHandler CorrectionsObjectChangedEvent;

        // This is not written to or read from XML, so a step freshly read from a plan file has
        // null here until CreateCorrectionObject or LoadCorrectionObject attaches one.
        [XmlIgnore]
        public CorrectionsObject CorrectionsObject { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public uint DataRecordID { get; set; }

        public int PreparePulseCount { get; set; }

        public int Pressure { get; set; }

        public int PumpSpeed { get; set; }

        public int PulseWidth { get; set; }

        // The plan editor reads and sets a step's width through the pulse interface; the step
        // keeps it in PulseWidth (a Fenberen step runs with its C1 or C5 width instead).
        int ICrTestPlanStepSolenoidPulse.PulseDuration { get => PulseWidth; set => PulseWidth = value; }
        // An auto-property with its own hidden backing value, reachable only through an
        // ICrTestPlanStepSolenoidPulse reference. Because it is not public, XmlSerializer does not
        // store it and ConvertTo does not carry it into a converted step.
        int ICrTestPlanStepSolenoidPulse.PulseTiming { get; set; }

        public int PulsesPerMinute { get; set; }

        public int MaxCycleCount { get; set; }

        public int MaxTestTimeInSeconds { get; set; }

        public CrPulseProfile PulseProfile { get; set; }

        // Kept beside PulseProfile. AddContainerItem sets both together, while assigning
        // PulseProfile directly leaves this id as it was.
        public int PulseProfileId { get; set; }

        public double FlowRate { get; set; }

        public double FlowTolerance { get; set; }

        public double OverFlowRate { get; set; }

        public double OverFlowTolerance { get; set; }
        
        public bool IsFlowMeasurementActive { get; set; }

        public bool IsOverFlowMeasurementActive { get; set; }

        // A public field, not a property. XmlSerializer still stores it, but ConvertTo copies
        // properties only, so a converted step starts with this false.
        public bool StepSkippingEnabled;

        #endregion // ICrTestStep Interface

        #region Step settings read by the plans, the step editor and the tester

        public string DescriptionOfStep { get; set; }
        public int Step_index { get; set; }
        public int TestPlanStepNo { get; set; }
        public int Duration { get; set; }
        public int PulseCount { get; set; }
        public int CycleCount { get; set; }
        // Other names of the flow and overflow limits, as the plans and the tester keep them.
        [XmlIgnore]
        public double NominalFlow { get => FlowRate; set => FlowRate = value; }
        // The aliases are XML-ignored so each value is stored once, under FlowRate, OverFlowRate
        // and OverFlowTolerance; without the attribute the same number would be written and read
        // back twice. OverflowTolerance and OverFlowTolerance differ only in letter case.
        [XmlIgnore]
        public double NominalOverflow { get => OverFlowRate; set => OverFlowRate = value; }
        [XmlIgnore]
        public double OverflowTolerance { get => OverFlowTolerance; set => OverFlowTolerance = value; }
        public double ToleranceMeasure1 { get; set; }
        /// <summary>
        /// Marks the steps whose results go to the coding list; the offset tool pairs decoded offsets with them.
        /// </summary>
        public bool IncludeInCsv { get; set; }
        public int NumberOfAttempts { get; set; }
        public int StepTimeout { get; set; }
        public bool AutomaticallyCanFail { get; set; }
        public bool NotContactedDevice { get; set; }
        public bool ControllableNotContactedDevice { get; set; }
        public bool ControllableOutlierRejectionError { get; set; }
        public double MaximumAllowablePressure { get; set; }
        public double MinimiumAllowablePressure { get; set; }
        public int PumpId { get; set; }
        public bool IsSwitchOn { get; set; }
        public bool IsValveOpen { get; set; }
        public double MeasureDuration { get; set; }
        public double StabilizeDuration { get; set; }
        public double WaitDuration { get; set; }

        // Sweep step timings and counts of the Fenberen plans.
        public int Id { get; set; }
        public double PrerampTime { get; set; }
        public double PostrampTime { get; set; }
        public double HoldingTime { get; set; }
        public double DwellTime { get; set; }
        public uint SortId { get; set; }
        public string InjectorType { get; set; }
        public int NozzleId { get; set; }
        public int RepetitionCount { get; set; }
        public int InjectorCount { get; set; }
        public string SprayCode { get; set; }
        public string BaseSprayCode { get; set; }
        public double C1InMicroSeconds { get; set; }
        public double C3InMicroSeconds { get; set; }
        public double C5InMicroSeconds { get; set; }
        public double DeltaC2InMicroSeconds { get; set; }
        public bool IgnoreC2 { get; set; }
        public bool IgnoreC4 { get; set; }

        /// <summary>
        /// Gives the step its own pulse profile.
        /// </summary>
        public void AddContainerItem(CrPulseProfile pulseProfile)
        {
            // The profile is assigned before its id is read. A null profile therefore leaves
            // PulseProfile null, then throws NullReferenceException on the next line, with
            // PulseProfileId unchanged.
            PulseProfile = pulseProfile;
            PulseProfileId = pulseProfile.Id;
        }

        // Which quantities a step checks, and their limits.
        public bool Pressure_Used { get; set; }
        public bool Density_Used { get; set; }
        public bool Temperature_Used { get; set; }
        public bool Volume_Used { get; set; }
        public bool Inject_Used { get; set; }
        public bool Stabilization_Used { get; set; }
        public bool Device_Initialization_Used { get; set; }
        public bool Gpio_Mediennummer_Used { get; set; }
        public bool Gpio_Code_Used { get; set; }
        public float Pressure_Min { get; set; }
        public float Pressure_Max { get; set; }
        public float Density_Min { get; set; }
        public float Density_Max { get; set; }
        public float Temperature_Min { get; set; }
        public float Temperature_Max { get; set; }
        public float Volume_Min { get; set; }
        public float Volume_Max { get; set; }
        public uint Inject_Min { get; set; }
        public uint Inject_Max { get; set; }

        #endregion

        #region Constructor

        // Leaves every value at its default (0, false or null). XmlSerializer needs a public
        // parameterless constructor to read a step back.
        public CrTestPlanStep()
        {
        }
        #endregion // Constructor

        #region Methods

        #region // Private

        // Builds a new step of the same kind as step_type; only the runtime type of step_type is
        // used, and none of its values. Unlike ConvertTo, only the name and a few values move
        // across: flow rate, tolerance and the flow-measurement switch for the prepare and measure
        // kinds, plus overflow limits for a plain measure step and the UIS extras between UIS
        // variants. The remaining kinds start empty.
        internal CrTestPlanStep CreateMatchingStep(CrTestPlanStep step_type)
        {
            CrTestPlanStep clone_step = null;

            // The is tests also match kinds derived from the tested kind, and the first matching
            // branch wins. A kind deriving from one tested earlier would therefore be built as
            // that earlier kind, so the branch order decides the result.
            if (step_type is CrTestPlanStepValderiaMeasureMDP)
            {
                clone_step = new CrTestPlanStepValderiaMeasureMDP { FlowRate = FlowRate, FlowTolerance = FlowTolerance,
                                                        IsFlowMeasurementActive = IsFlowMeasurementActive};
            }
            else if (step_type is CrTestPlanStepValderiaMeasureWidth)
            {
                clone_step = new CrTestPlanStepValderiaMeasureWidth { FlowRate = FlowRate, FlowTolerance = FlowTolerance,
                                                        IsFlowMeasurementActive = IsFlowMeasurementActive};
            }
            else if (step_type is CrTestPlanStepPrepareUIS)
            {
                // Each UIS value is taken from this step if it is either UIS prepare variant,
                // trying the 4-pin one first, and is 0 otherwise. For example, converting a 4-pin
                // prepare step with a PreLiftPressure of 300 gives a UIS prepare step with 300,
                // while converting a plain prepare step gives 0.
                clone_step =   new CrTestPlanStepPrepareUIS { FlowRate = FlowRate, FlowTolerance = FlowTolerance,
                                                        IsFlowMeasurementActive = IsFlowMeasurementActive,
                                                        PreLiftPressure = (this as CrTestPlanStepPrepare4pinUIS)?.PreLiftPressure ?? (this as CrTestPlanStepPrepareUIS)?.PreLiftPressure ?? 0,
                                                        SupplyStartTime = (this as CrTestPlanStepPrepare4pinUIS)?.SupplyStartTime ?? (this as CrTestPlanStepPrepareUIS)?.SupplyStartTime ?? 0};
            }
            else if (step_type is CrTestPlanStepPrepare4pinUIS)
            {
                // This mirrors the branch above, trying the plain UIS variant first. The two UIS
                // prepare variants hand PreLiftPressure and SupplyStartTime to each other, and any
                // other source leaves both at 0.
                clone_step =   new CrTestPlanStepPrepare4pinUIS { FlowRate = FlowRate, FlowTolerance = FlowTolerance,
                                                        IsFlowMeasurementActive = IsFlowMeasurementActive,
                                                        PreLiftPressure = (this as CrTestPlanStepPrepareUIS)?.PreLiftPressure ?? (this as CrTestPlanStepPrepare4pinUIS)?.PreLiftPressure ?? 0,
                                                        SupplyStartTime = (this as CrTestPlanStepPrepareUIS)?.SupplyStartTime ?? (this as CrTestPlanStepPrepare4pinUIS)?.SupplyStartTime ?? 0};
            }
            else if (step_type is CrTestPlanStepPrepare)
            {
                clone_step = new CrTestPlanStepPrepare { FlowRate = FlowRate, FlowTolerance = FlowTolerance,
                                                        IsFlowMeasurementActive = IsFlowMeasurementActive};
            }
            else if (step_type is CrTestPlanStepMeasureUIS)
            {
                // The measure variants get the same carry-over: SmallFlowMaxPressure and its
                // tolerance survive a switch between the UIS and 4-pin UIS measure kinds and fall
                // to 0 from any other kind. Overflow limits are not carried in either UIS measure
                // branch.
                clone_step = new CrTestPlanStepMeasureUIS
                {
                    FlowRate = FlowRate,
                    FlowTolerance = FlowTolerance,
                    IsFlowMeasurementActive = IsFlowMeasurementActive,
                    SmallFlowMaxPressure = (this as CrTestPlanStepMeasure4pinUIS)?.SmallFlowMaxPressure ?? (this as CrTestPlanStepMeasureUIS)?.SmallFlowMaxPressure ?? 0,
                    SmallFlowMaxPressureTolerance = (this as CrTestPlanStepMeasure4pinUIS)?.SmallFlowMaxPressureTolerance ?? (this as CrTestPlanStepMeasureUIS)?.SmallFlowMaxPressureTolerance ?? 0
                };
            }
            else if (step_type is CrTestPlanStepMeasure4pinUIS)
            {
                clone_step = new CrTestPlanStepMeasure4pinUIS
                {
                    FlowRate = FlowRate,
                    FlowTolerance = FlowTolerance,
                    IsFlowMeasurementActive = IsFlowMeasurementActive,
                    SmallFlowMaxPressure = (this as CrTestPlanStepMeasureUIS)?.SmallFlowMaxPressure ?? (this as CrTestPlanStepMeasure4pinUIS)?.SmallFlowMaxPressure ?? 0,
                    SmallFlowMaxPressureTolerance = (this as CrTestPlanStepMeasureUIS)?.SmallFlowMaxPressureTolerance ?? (this as CrTestPlanStepMeasure4pinUIS)?.SmallFlowMaxPressureTolerance ?? 0
                };
            }
            else if (step_type is CrTestPlanStepMeasure && !(step_type is CrTestPlanStepBoschISA))
            {
                // This is the only branch that also carries the overflow limits. Excluding
                // CrTestPlanStepBoschISA keeps that kind out of this branch, so it reaches its own
                // branch below and is built as itself with no values copied.
                clone_step = new CrTestPlanStepMeasure { FlowRate = FlowRate, FlowTolerance = FlowTolerance,
                                                    OverFlowRate = OverFlowRate, OverFlowTolerance = OverFlowTolerance,
                                                    IsFlowMeasurementActive = IsFlowMeasurementActive};
            }
            else if (step_type is CrTestPlanStepInjectorConditioning)
            {
                // This kind and the ones that follow are created with defaults only; no flow
                // values move across, and only the name is set below.
                clone_step = new CrTestPlanStepInjectorConditioning();
            }
            else if (step_type is CrTestPlanStepTemperatureCheck)
            {
                clone_step = new CrTestPlanStepTemperatureCheck();
            }
            else if (step_type is CrTestPlanStepValveTest)
            {
                clone_step = new CrTestPlanStepValveTest();
            }
            else if (step_type is CrTestPlanStepBoschISA)
            {
                clone_step = new CrTestPlanStepBoschISA();
            }
            else if (step_type is CrTestPlanStepCleanRun)
            {
                clone_step = new CrTestPlanStepCleanRun();
            }

            // A non-empty name replaces the new step's own default name, and an empty one keeps
            // it. A step_type matching no branch leaves clone_step null, and a null Name fails on
            // Length, so either case throws NullReferenceException here.
            clone_step.Name = Name.Length > 0 ? Name : clone_step.Name;
            return clone_step;
        }


        // Correction Object Changed Handler
        public void CorrectionsObjectChangedHandler(object sender, EventArgs e)
        {
            // Copying the delegate to a local makes the null check and the call use the same
            // subscriber list, even if a handler is removed in between.
            var handler = CorrectionsObjectChangedEvent;
            // Forwards with this step as sender instead of the corrections object, and with null
            // event arguments rather than EventArgs.Empty, so handlers must not read e.
            handler?.Invoke(this, null);
        }


        // Create new correction object
        public void CreateCorrectionObject(uint? correction_object_id)
        {
            // load correction object
            CorrectionsObject = new CorrectionsObject(correction_object_id);

            // update correction
            CorrectionsObject.CorrectionsObjectChanged += CorrectionsObjectChangedHandler;
        }


        // Load correction object by id from database
        public async Task LoadCorrectionObject(uint correction_object_id)
        {
            // The new, still unloaded object is already visible through CorrectionsObject while
            // the load below is awaited.
            CorrectionsObject = new CorrectionsObject(correction_object_id);
            // LoadCorrectionObject completes only after this load. An exception from the load
            // reaches the caller's await and leaves the unloaded object in place without the
            // change handler attached.
            await CorrectionsObject.LoadCorrectionsFromDB();

            // Count() enumerates the loaded corrections; fewer than one means the id has no
            // corrections at all.
            if (CorrectionsObject.Corrections.Count() < 1)
            {
                // Null, not an empty object, marks a step without corrections, and no handler is
                // attached in that case, so callers must check CorrectionsObject for null after
                // the await.
                CorrectionsObject = null;
            }
            else
            {
                // update correction
                CorrectionsObject.CorrectionsObjectChanged += CorrectionsObjectChangedHandler;
            }
        }

        #endregion // Private

        #endregion // Methods

        #region Events

        #region ICorrectionsTargetInterface members

        // Raised by UpdateCorrectionsID with a CorrectionArgs carrying the new id. Subscribers
        // receive it typed as EventArgs and must cast it to read Correction_id.
        public event EventHandler UpdateCorrectionReference;

        // Passes a corrections id on to the subscribers of UpdateCorrectionReference. With no
        // subscribers the id is dropped, since the step itself does not store it.
        public void UpdateCorrectionsID (uint id)
        {
            var handler = UpdateCorrectionReference;
            if (handler == null) return;

            handler(this, new CorrectionArgs { Correction_id = id });
        }

        #endregion

        #endregion // Events

        // These settings and the plain settings below are only stored. No method here uses them
        // beyond ConvertTo, which copies them from one step kind to another.
        public double ControlPressure { get; set; }
        public int DelayBefore { get; set; }
        public double EnginespeedPressure { get; set; }
        public double FuelPressureAdvance { get; set; }
        public bool IsControlled { get; set; }
        public bool IsMeasured { get; set; }
        public double MainPressure { get; set; }
        public int MeasuringProzess { get; set; }
        public int Repetitions { get; set; }
        public string Temp_Value { get; set; }
        public int TestTyp { get; set; }

        public double CompensationMax { get; set; }
        public double CompensationMin { get; set; }
        public double MeasurementMax { get; set; }
        public double MeasurementMin { get; set; }
        public int Position { get; set; }
        public int Type { get; set; }
        public bool UseDefaultCompensation { get; set; }
        public bool UseDefaultMeasurement { get; set; }
        public double MeasurementMat2Max { get; set; }
        public double MeasurementMat2Min { get; set; }

        public bool IsEnabled { get; set; }

        public int AciAdjustmentType { get; set; }
        public int AciAnalysisType { get; set; }
        // Declared as object, so ConvertTo hands the converted step the same instance. An array
        // held here is then shared by both steps rather than duplicated.
        public object AciMeasurementBitMaskBytes { get; set; }
        public int AciMeasurementTimeout { get; set; }
        public object AciMeasurementValueBytes { get; set; }
        public double AddBipMeasurementTemperatureOffset { get; set; }
        public double AddFluidTemperatureOffset { get; set; }
        public double AddInjectorTemperatureOffset { get; set; }
        public ApplicationTypeBosch Application { get; set; }
        // Nullable, so an unset value stays distinct from 0 and passes through ConvertTo's copy as
        // null.
        public int? AssignResultToNofCycle { get; set; }
        public object BipCalibrationStep1BitMaskBytes { get; set; }
        public int BipCalibrationStep1FuelGalleryPressureChange { get; set; }
        public int BipCalibrationStep1NumberOfMeasurements { get; set; }
        public object BipCalibrationStep1ValueMinusBytes { get; set; }
        public object BipCalibrationStep1ValuePlusBytes { get; set; }
        public object BipCalibrationStep2BitMaskBytes { get; set; }
        public object BipCalibrationStep2ValueBytes { get; set; }
        public double BipCalibrationStep3CurrentStep { get; set; }
        public int BipCalibrationStep3NumberOfSteps { get; set; }
        public double BipCalibrationStep3StartCurrent { get; set; }
        public object BipCalibrationStep4BitMaskBytes { get; set; }
        public double BipCalibrationStep4FlowRate { get; set; }
        public double BipCalibrationStep4FlowTolerance { get; set; }
        public int BipCalibrationStep4MeasurementTime { get; set; }
        public int BipCalibrationStep4NumberOfTestPoints { get; set; }
        public object BipCalibrationStep4ValueBytes { get; set; }
        public object BipMeasurementBitMaskBytes { get; set; }
        public int BipMeasurementBypassState { get; set; }
        public double BipMeasurementException { get; set; }
        public double BipMeasurementMaxQbr { get; set; }
        public double BipMeasurementMinQbr { get; set; }
        public int BipMeasurementNumberOfBits { get; set; }
        public bool BipMeasurementRbfadBasedConditioning { get; set; }
        public object BipMeasurementValueBytes { get; set; }
        public int DefaultFuelGalleryPressure { get; set; }
        public int? EndNofCycle { get; set; }
        public int EventID { get; set; }
        public int EventIndex { get; set; }
        public string EventMessage { get; set; }
        public int FuelGalleryPressure { get; set; }
        public bool FuelLubricationIndication { get; set; }
        public object IuvaDataBitMaskBytes { get; set; }
        public object IuvaDataValueBytes { get; set; }
        public double? Leakrate { get; set; }
        public object LtaCodingBitMaskBytes { get; set; }
        public object LtaCodingValueBytes { get; set; }
        public double LtaDeviationLimit { get; set; }
        public double LtaEndCorrection { get; set; }
        public int LtaEndPulseWidth { get; set; }
        public int LtaNumberOfOffsetflowMeasurements { get; set; }
        public int LtaNumberOfPulsewidthMeasurements { get; set; }
        public int LtaPulseTestType { get; set; }
        public int LtaPulseWidth { get; set; }
        public bool LtaRailPressureDependentMeasurement { get; set; }
        public int LtaRailPressureIncrement { get; set; }
        public double LtaStartCorrection { get; set; }
        public int LtaStartPulseWidth { get; set; }
        public string MaxMinViscosity { get; set; }
        public double? MeasuredTemp { get; set; }
        public string NetOil { get; set; }
        public string NetOilCorrelation { get; set; }
        public int NumberOfDrops { get; set; }
        public double ProposedTemp1 { get; set; }
        public double ProposedTemp2 { get; set; }
        public bool ReadEtgData { get; set; }
        public int? StartNofCycle { get; set; }
        public string TargetFile1 { get; set; }
        public string TargetFile2 { get; set; }
        public string TargetFile3 { get; set; }
        public double Temperature { get; set; }
        public int TriggerTimeout { get; set; }
        public bool WriteIuvaData { get; set; }

        public double LowerLimit { get; set; }
        public double SpecificCodingMax { get; set; }
        public double SpecificCodingMin { get; set; }
        public int StepCount { get; set; }
        public int StepDecimals { get; set; }
        public string StepDescription { get; set; }
        public int StepDuration { get; set; }
        public string StepInfo { get; set; }
        public int StepLimit { get; set; }
        public double UpperLimit { get; set; }
        public bool ValidCodingToRead { get; set; }
        public bool ValidCodingToWrite { get; set; }

        public int Channel { get; set; }
        public int ControlTimeTenthSeconds { get; set; }
        public int Decimals { get; set; }
        public int DriveState { get; set; }
        public bool EvaluationEnabled { get; set; }
        public double ff_from { get; set; }
        public double ff_to { get; set; }
        public int GotoStepNr { get; set; }
        public double GPIO_Delay { get; set; }
        public int GPIOMap { get; set; }
        public int Limit { get; set; }
        public bool LimitEnabled { get; set; }
        public double MeasurementDelay { get; set; }
        public int Number { get; set; }
        public double SHB_Opening_Time_Final { get; set; }
        public double Step2DelayTime { get; set; }
        public double Step2Duration { get; set; }
        public double Step3Duration { get; set; }
        public int StepMaxLimit { get; set; }
        public int StepStabilization { get; set; }
        public int StepTargetValue { get; set; }
        public string StepType { get; set; }

        // Loop step of a petrol 6 bar plan (PrTestplanPetrol6bar): the injector is switched for
        // LoopSeconds, then waits LoopWait, LoopCount times.
        public double LoopSeconds { get; set; }
        public double LoopWait { get; set; }
        public long LoopCount { get; set; }
        public bool EnergizeState { get; set; }
        public double EnergizedDurationTime { get; set; }
        public double DeenergizedDurationTime { get; set; }
        public TestPlanType TestPlanType { get; set; }

        public double FlowMeterSetpoint { get; set; }
        public bool FlowRateMeasure { get; set; }
        public MeasurementSystemSourceType PressureCtrlType { get; set; }
        public double PressureSetpoint { get; set; }
        public double PumpSetpoint { get; set; }
        public int StepID { get; set; }
        public string StepName { get; set; }
        public MeasurementSystemSourceType TemperatureCtrlType { get; set; }
        public double TemperatureSetpoint { get; set; }
        public bool TempMeasure { get; set; }

        public bool CurrentMeasurement { get; set; }
        public double CurrentPWM1_SetPoint { get; set; }
        public double CurrentPWM2_SetPoint { get; set; }
        public string InjectorName { get; set; }
        public double MaxLoadVoltage_SetPoint { get; set; }
        public bool MaxVoltage { get; set; }
        public int NumberOfRepeats { get; set; }
        public int OffsetStep { get; set; }
        public int TimeDelay { get; set; }
        public int TimeStart { get; set; }
        public double VoltagePWM2_SetPoint { get; set; }

        public int Frequency { get; set; }
        public bool MeasureQuantity { get; set; }
        public double QuantityMeasureTime { get; set; }
        public double QuantityMeasureDelay { get; set; }
        public bool MeasureBackflow { get; set; }
        public double BackflowMeasureTime { get; set; }
        public double BackflowMeasureDelay { get; set; }
        public double T_Start { get; set; }
        public double T_Target { get; set; }
        public bool Activated { get; set; }
        public uint ElTaskId { get; set; }
        // A second pulse profile, held apart from PulseProfile. AddContainerItem never touches it,
        // and no id is kept beside it.
        public CrPulseProfile Pulse2 { get; set; }
        public double Flow { get; set; }
        public double ControlGasPressure { get; set; }
        public double Measure { get; set; }
        public double VTram { get; set; }
        public bool StepFlowName { get; set; }
        public bool MeasureName { get; set; }
        public uint StepActiveInjector { get; set; }
        public string StepRadioButtonsInjectorsLName { get; set; }

        /// <summary>
        /// A step of the kind of <paramref name="kind"/> holding this step's values (every public
        /// value a CrTestPlanStep has), as the plan editor changes a step's kind.
        /// </summary>
        public CrTestPlanStep ConvertTo(CrTestPlanStep kind)
        {
            // The runtime type of kind must have a public parameterless constructor, and a null
            // kind throws NullReferenceException. Only the type of kind is used, so the result
            // starts with that kind's own defaults before the copy.
            CrTestPlanStep step = (CrTestPlanStep)Activator.CreateInstance(kind.GetType());
            // Walks the public properties that CrTestPlanStep declares or inherits, skips
            // read-only, write-only and indexed ones, and copies each value across. Properties
            // added only by a derived kind, events, fields and explicitly implemented interface
            // properties are not copied. CorrectionsObject is copied, but the new step is not
            // subscribed to its changes. Aliases such as NominalFlow write the same value as
            // FlowRate, so the order in which reflection returns the properties does not change
            // the result.
            foreach (System.Reflection.PropertyInfo property in typeof(CrTestPlanStep).GetProperties())
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                    property.SetValue(step, property.GetValue(this));
            // The caller receives a new step. This step keeps its values and its own subscriptions
            // to corrections events.
            return step;
        }
    }
}
