using System;
using Cascade.Model;
using System.Windows.Input;
using Cascade.Model.Testplans;
using Cascade.Model.Testplans.Valderia;

namespace Cascade.ViewModel
{
	/// <summary>
	/// A view model for a test plan step.
	/// </summary>
	public class TestPlanStepViewModel : TestPlanItemViewModel
	{
		private const double MaxFlowMargin = 1.5;

		private const double MinimumMaxFlow = 10.0;

		private int pressure;
		private int pumpSpeed;
		private int pulseDuration;
		private int secondCoilPulseDuration;
		private int pulseTiming;
		private double piezoVoltage;
		private double uisStartAngle;
		private double uisWidthAngle;
		private double uis2StartAngle;
		private double uis2WidthAngle;
		private int bipCentre;
		private int bipTolerance;
		private CrPulseProfile useCustomPulseWaveform;
		private int pulseCount;
		private int cycleCount;
		private double maxFlow;
		private double? codingBaseValue;
		private System.Tuple<double, double> codingTolerance;
		private double flowLowerBound;
		private double flowUpperBound;
		private double overflowLowerBound;
		private double overflowUpperBound;
		private int pulsesPerMinue;
		private int preparePulseCount;
		private bool selectedForTest;
		private bool isLeakTest;
		private ICommand deleteItemCommand;
		private ICommand addResultCommand;
		private ICommand editCorrectionsCommand;

		/// <summary>
		/// Initialises a new instance of the <see cref="TestPlanStepViewModel" /> class.
		/// </summary>
		public TestPlanStepViewModel()
		{
			StepSkippingEnabled = false;
			this.DescriptionOfStep = "New step";
			this.ControllableNotContactedDevice = true;
			this.ControllableOutlierRejectionError = true;
		}

		/// <summary>
		/// Occurs when corrections are applied.
		/// </summary>
		public event EventHandler ApplyCorrections;

		/// <summary>
		/// Whether measure steps can be skipped.
		/// </summary>
		public bool StepSkippingEnabled;

		/// <summary>
		/// The step this view model was loaded from; GetTestPlanStep builds a new step of its kind.
		/// </summary>
		public CrTestPlanStep TestPlanStep { get; set; }

		// The step's own settings, edited here and written back by GetTestPlanStep.
		public string DescriptionOfStep { get; set; }
		public bool ControllableNotContactedDevice { get; set; }
		public bool ControllableOutlierRejectionError { get; set; }
		public bool ControllablePoll { get; set; }
		public bool NotContactedDevice { get; set; }
		public bool AutomaticallyCanFail { get; set; }
		public int StepTimeout { get; set; }
		public int NumberOfAttempts { get; set; }
		public double MinimiumAllowablePressure { get; set; }
		public double MaximumAllowablePressure { get; set; }
		public double Temperature { get; set; }

		// Flags and values the user plan editor sets on its steps.
		public bool AutomaticStart { get; set; }
		public int Code { get; set; }
		public int Delta { get; set; }
		public bool SaveResult { get; set; }
		public bool ShowResult { get; set; }
		public bool CodingEnabled { get; set; }
		public double Tolerance { get; set; }

		/// <summary>
		/// Loads in the current test plan step into the UI such that it can be edited.
		/// </summary>
		/// <param name="crTestPlanStep">The test plan step to load in.</param>
		public void LoadInformationFromTestPlanStep(
			CrTestPlanStep crTestPlanStep)
		{
			if (crTestPlanStep == null)
			{
				throw new ArgumentNullException(nameof(crTestPlanStep));
			}

			this.TestPlanStep = crTestPlanStep;
			// Unsubscribing before subscribing keeps one handler when the same step is loaded more
			// than once; removing a handler that was never added does nothing.
			this.TestPlanStep.CorrectionsObjectChangedEvent -= this.OnApplyCorrections;
			this.TestPlanStep.CorrectionsObjectChangedEvent += this.OnApplyCorrections;

			// Duration is multiplied by the per-minute rate before dividing by 60, so rates below
			// 60 (including the fallback 58) still give pulses. For example Duration 30 with 120 per
			// minute gives 60, and with 90 per minute gives 45. When Duration is
			// zero or negative the stored PulseCount is used, falling back to 58.
			this.PulseCount = crTestPlanStep.Duration <= 0
				? (crTestPlanStep.PulseCount > 0
					? crTestPlanStep.PulseCount
					: 58)
				: crTestPlanStep.Duration
				  * (crTestPlanStep.PulsesPerMinute > 0
					      ? crTestPlanStep.PulsesPerMinute
					      : 58)
				  / 60;

			this.DescriptionOfStep = crTestPlanStep.DescriptionOfStep;
			// A prepare pulse count of zero or less is replaced by 50.
			this.PreparePulseCount = crTestPlanStep.PreparePulseCount > 0
				? crTestPlanStep.PreparePulseCount
				: 50;
			this.Pressure = crTestPlanStep.Pressure;
			this.PumpSpeed = crTestPlanStep.PumpSpeed;
			this.PulsesPerMinute = crTestPlanStep.PulsesPerMinute;

			// Each known profile type is copied through CopyProfile so edits here do not
			// touch the step's own profile. A profile of any other type leaves the current
			// PulseProfile as it was.
			if (crTestPlanStep.PulseProfile != null)
			{
				if (crTestPlanStep.PulseProfile is CrPulseProfileBoschPiezo)
				{
					this.PulseProfile = CopyProfile(
						crTestPlanStep.PulseProfile as CrPulseProfileBoschPiezo);
				}

				if (crTestPlanStep.PulseProfile is CrPulseProfileUser)
				{
					this.PulseProfile = CopyProfile(
						crTestPlanStep.PulseProfile as CrPulseProfileUser);
				}

				if (crTestPlanStep.PulseProfile is CrPulseProfileValderiaPiezo)
				{
					this.PulseProfile = CopyProfile(
						crTestPlanStep.PulseProfile as CrPulseProfileValderiaPiezo);
				}

				if (crTestPlanStep.PulseProfile is CrPulseProfileSiemensPiezo)
				{
					this.PulseProfile = CopyProfile(
						crTestPlanStep.PulseProfile as CrPulseProfileSiemensPiezo);
				}
			}

			if (crTestPlanStep is CrTestPlanStepMeasure)
			{
				this.StepType = step_type.MEASUREMENT_STEP;
				// Only measure steps keep step skipping; every other type forces it off.
				this.StepSkippingEnabled = crTestPlanStep.StepSkippingEnabled;
			}
			else
			{
				this.StepType = step_type.PREPARE_STEP;
				this.StepSkippingEnabled = false;
			}

			CrTestPlanStep testPlanStep = crTestPlanStep;

			// Steps store a nominal value and a symmetric tolerance, while the screen edits a
			// lower and an upper bound. Nominal 10 with tolerance 2 loads as 8 and 12;
			// GetTestPlanStep turns them back into a midpoint and half-width.
			this.FlowLowerBound = testPlanStep.NominalFlow - testPlanStep.FlowTolerance;
			// Setting the upper bound runs UpdateMaxFlow, so MaxFlow follows the loaded limits
			// without a separate call.
			this.FlowUpperBound = testPlanStep.NominalFlow + testPlanStep.FlowTolerance;
			this.ControllableNotContactedDevice =
				testPlanStep.ControllableNotContactedDevice;
			this.ControllableOutlierRejectionError =
				testPlanStep.ControllableOutlierRejectionError;
			this.OverflowLowerBound =
				testPlanStep.NominalOverflow - testPlanStep.OverflowTolerance;
			this.OverflowUpperBound =
				testPlanStep.NominalOverflow + testPlanStep.OverflowTolerance;
			this.CycleCount = testPlanStep.CycleCount;

			if (crTestPlanStep is ICrTestPlanStepSolenoidPulse)
			{
				ICrTestPlanStepSolenoidPulse solenoidPulseStep =
					crTestPlanStep as ICrTestPlanStepSolenoidPulse;
				this.PulseDuration = solenoidPulseStep.PulseDuration;
				this.PulseTiming = solenoidPulseStep.PulseTiming;
			}

			if (crTestPlanStep is ICrTestPlanStepPiezoPulse)
			{
				ICrTestPlanStepPiezoPulse piezoPulseStep =
					crTestPlanStep as ICrTestPlanStepPiezoPulse;
				this.PulseDuration = piezoPulseStep.PulseDuration;
				this.PulseTiming = piezoPulseStep.PulseTiming;
			}

			// A Bosch measure step with a coding nominal value of zero or less is treated as
			// having no coding, which leaves CodingBounds empty.
			if (testPlanStep is CrTestPlanStepMeasureBosch
			    && (testPlanStep as CrTestPlanStepMeasureBosch).FlowCoding > 0)
			{
				CrTestPlanStepMeasureBosch boschStep =
					testPlanStep as CrTestPlanStepMeasureBosch;
				this.CodingBaseValue = boschStep.FlowCoding;
				this.CodingTolerance =
					new System.Tuple<double, double>(boschStep.FlowCodingToleranceMin,
					                                 boschStep.FlowCodingToleranceMax);
			}
			else
			{
				this.CodingBaseValue = null;
				this.CodingTolerance = null;
			}

			if (crTestPlanStep is ICrTestPlanStepUIS)
			{
				ICrTestPlanStepUIS uisTestPlanStep =
					crTestPlanStep as ICrTestPlanStepUIS;

				this.UISStartAngle = uisTestPlanStep.PulseStartAngle;
				this.UISWidthAngle = uisTestPlanStep.PulseWidthAngle;
				this.BIPCentre = uisTestPlanStep.BIPTimeCenter;
				this.BIPTolerance = uisTestPlanStep.BIPTimeTolerance;
				// The 4-pin check sits inside the UIS check, so second-coil angles are read only
				// for steps that also have the single-coil UIS values.
				if (crTestPlanStep is ICrTestPlanStep4pinUIS)
				{
					ICrTestPlanStep4pinUIS uis4PinTestPlanStep =
						crTestPlanStep as ICrTestPlanStep4pinUIS;
					this.UIS2StartAngle = uis4PinTestPlanStep.SecondPulseStartAngle;
					this.UIS2WidthAngle = uis4PinTestPlanStep.SecondPulseWidthAngle;
				}
			}
		}

		/// <summary>
		/// A copy of the profile holding the same public values, so edits here leave the step's own
		/// profile as it is.
		/// </summary>
		private static T CopyProfile<T>(T source) where T : CrPulseProfile, new()
		{
			T copy = new T();
			foreach (var property in typeof(T).GetProperties())
			{
				if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
					property.SetValue(copy, property.GetValue(source));
			}
			foreach (var field in typeof(T).GetFields())
			{
				if (!field.IsInitOnly && !field.IsLiteral)
					field.SetValue(copy, field.GetValue(source));
			}
			return copy;
		}

		/// <summary>
		/// The event is re-raised with this view model as sender and null arguments, so listeners
		/// must not rely on the step's original event data.
		/// </summary>
		private void OnApplyCorrections(object sender,
		                                EventArgs e)
		{
			EventHandler handler = this.ApplyCorrections;

			if (handler == null)
			{
				return;
			}

			handler(this,
			        null);
		}

		/// <summary>
		/// Gets the test step from the step type, such that it can be added to
		/// the test plan list.
		/// </summary>
		/// <returns>The test plan step corresponding to the GUI content.</returns>
		public CrTestPlanStep GetTestPlanStep()
		{
			// Temperature checks are tested first; the order matters only if one type matches more
			// than one branch.
			if (this.TestPlanStep is CrTestPlanStepTemperatureCheck)
			{
				CrTestPlanStepTemperatureCheck tempCheck =
					new CrTestPlanStepTemperatureCheck();
				tempCheck.DescriptionOfStep =
					this.DescriptionOfStep;
				tempCheck.MinimiumAllowablePressure =
					this.MinimiumAllowablePressure;
				tempCheck.MaximumAllowablePressure =
					this.MaximumAllowablePressure;
				tempCheck.StepTimeout =
					this.StepTimeout;
				tempCheck.NumberOfAttempts =
					this.NumberOfAttempts;
				tempCheck.AutomaticallyCanFail =
					this.AutomaticallyCanFail;
				tempCheck.NotContactedDevice =
					this.NotContactedDevice;
				tempCheck.Temperature =
					this.Temperature;
				return tempCheck;
			}

			if (this.TestPlanStep is CrTestPlanStepMeasure)
			{
				CrTestPlanStepMeasure basestep =
					new CrTestPlanStepMeasure();
				basestep.DescriptionOfStep = this.DescriptionOfStep;
				basestep.Pressure = this.Pressure;
				basestep.PulseWidth = this.PulseDuration;
				// Midpoint and half-width invert the split done on load: bounds 8 and 12 give
				// nominal 10 and tolerance 2.
				basestep.NominalFlow =
					(this.FlowLowerBound + this.FlowUpperBound) / 2.0;
				basestep.FlowTolerance =
					(this.FlowUpperBound - this.FlowLowerBound) / 2.0;
				basestep.MinimiumAllowablePressure =
					this.MinimiumAllowablePressure;
				basestep.NominalOverflow =
					(this.OverflowLowerBound + this.OverflowUpperBound) / 2.0;
				basestep.OverflowTolerance =
					(this.OverflowUpperBound - this.OverflowLowerBound) / 2.0;
				basestep.MaximumAllowablePressure =
					this.MaximumAllowablePressure;
				basestep.StepTimeout = this.StepTimeout;
				basestep.NumberOfAttempts = this.NumberOfAttempts;
				basestep.AutomaticallyCanFail = this.AutomaticallyCanFail;
				basestep.ControllableNotContactedDevice =
					this.ControllableNotContactedDevice;
				basestep.ControllableOutlierRejectionError =
					this.ControllableOutlierRejectionError;
				basestep.NotContactedDevice = this.NotContactedDevice;

				// UIS and 4-pin UIS steps are built by wrapping the base step, so every common
				// field must be set on basestep before this point.
				if (this.TestPlanStep is ICrTestPlanStepUIS)
				{
					CrTestPlanStepMeasureUIS uis =
						new CrTestPlanStepMeasureUIS(basestep);
					uis.PulseStartAngle = this.UISStartAngle;
					uis.PulseWidthAngle = this.UISWidthAngle;
					uis.BIPTimeCenter = this.BIPCentre;
					uis.BIPTimeTolerance = this.BIPTolerance;

					if (this.TestPlanStep is ICrTestPlanStep4pinUIS)
					{
						CrTestPlanStepMeasure4pinUIS uis4Pin =
							new CrTestPlanStepMeasure4pinUIS(uis);
						uis4Pin.SecondPulseStartAngle = this.UIS2StartAngle;
						uis4Pin.SecondPulseWidthAngle = this.UIS2WidthAngle;
						return uis4Pin;
					}

					return uis;
				}

				// Valderia width and MDP steps carry only the common measure fields set above.
				if (this.TestPlanStep is CrTestPlanStepValderiaMeasureWidth)
				{
					CrTestPlanStepValderiaMeasureWidth valderia =
						new CrTestPlanStepValderiaMeasureWidth(basestep);
					return valderia;
				}

				if (this.TestPlanStep is CrTestPlanStepValderiaMeasureMDP)
				{
					CrTestPlanStepValderiaMeasureMDP mdpStep =
						new CrTestPlanStepValderiaMeasureMDP(basestep);
					return mdpStep;
				}

				return basestep;
			}

			// Valve test, conditioning and clean run steps all come back as prepare steps (or
			// their UIS forms), not as their own types.
			if (this.TestPlanStep is CrTestPlanStepPrepare ||
			    this.TestPlanStep is CrTestPlanStepValveTest ||
			    this.TestPlanStep is CrTestPlanStepInjectorConditioning ||
			    this.TestPlanStep is CrTestPlanStepCleanRun)
			{
				CrTestPlanStepPrepare prepare =
					new CrTestPlanStepPrepare();
				prepare.DescriptionOfStep =
					this.DescriptionOfStep;
				prepare.Pressure = this.Pressure;
				prepare.PulseWidth = this.PulseDuration;
				prepare.MinimiumAllowablePressure =
					this.MinimiumAllowablePressure;
				prepare.MaximumAllowablePressure =
					this.MaximumAllowablePressure;
				prepare.StepTimeout =
					this.StepTimeout;
				prepare.NumberOfAttempts =
					this.NumberOfAttempts;
				prepare.AutomaticallyCanFail =
					this.AutomaticallyCanFail;
				prepare.NotContactedDevice =
					this.NotContactedDevice;

				if (this.TestPlanStep is ICrTestPlanStepUIS)
				{
					CrTestPlanStepPrepareUIS prepUis =
						new CrTestPlanStepPrepareUIS(prepare);
					prepUis.PulseStartAngle = this.UISStartAngle;
					prepUis.PulseWidthAngle = this.UISWidthAngle;

					if (this.TestPlanStep is ICrTestPlanStep4pinUIS)
					{
						CrTestPlanStepPrepare4pinUIS prep4Uis =
							new CrTestPlanStepPrepare4pinUIS(prepUis);
						prep4Uis.SecondPulseStartAngle = this.UIS2StartAngle;
						prep4Uis.SecondPulseWidthAngle = this.UIS2WidthAngle;

						return prep4Uis;
					}

					return prepUis;
				}

				return prepare;
			}

			return null;
		}

		/// <summary>
		/// Gets or sets the pressure value for this step.
		/// </summary>
		public int Pressure
		{
			get
			{
				return this.pressure;
			}

			set
			{
				this.pressure = value < 0
					                ? 0
					                : value;

				this.OnPropertyChanged("Pressure");
			}
		}

		/// <summary>
		/// Gets or sets the flow meter pump speed value.
		/// </summary>
		public int PumpSpeed
		{
			get
			{
				return this.pumpSpeed;
			}

			set
			{
				this.pumpSpeed = value < 0
					                 ? 0
					                 : value;

				this.OnPropertyChanged("PumpSpeed");
			}
		}

		/// <summary>
		/// Gets or sets the pulse duration for this step.
		/// </summary>
		public int PulseDuration
		{
			get
			{
				return this.pulseDuration;
			}

			set
			{
				this.pulseDuration = value < 0
					                     ? 0
					                     : value;

				this.OnPropertyChanged("PulseDuration");
			}
		}

		public int SecondCoilPulseDuration
		{
			get
			{
				return this.secondCoilPulseDuration;
			}

			set
			{
				this.secondCoilPulseDuration = value < 0
					                               ? 0
					                               : value;

				this.OnPropertyChanged(nameof(this.SecondCoilPulseDuration));
			}
		}

		/// <summary>
		/// Gets or sets the pulse timing for this step.
		/// </summary>
		public int PulseTiming
		{
			get
			{
				return this.pulseTiming;
			}

			set
			{
				this.pulseTiming = value < 0
					                   ? 0
					                   : value;

				this.OnPropertyChanged("PulseTiming");
			}
		}

		/// <summary>
		/// Gets or sets the piezo injector pulse voltage.
		/// </summary>
		public double PiezoVoltage
		{
			get => this.piezoVoltage;

			set
			{
				this.piezoVoltage = value;

				this.OnPropertyChanged(nameof(this.PiezoVoltage));
			}
		}

		/// <summary>
		/// Gets or sets the starting angle of the UIS or IS acceptance criteria.
		/// </summary>
		public double UISStartAngle
		{
			get => this.uisStartAngle;

			set
			{
				this.uisStartAngle = value;

				this.OnPropertyChanged(nameof(this.UISStartAngle));
			}
		}

		/// <summary>
		/// Gets or sets the angle width of (U)IS windows in degrees.
		/// </summary>
		public double UISWidthAngle
		{
			get => this.uisWidthAngle;

			set
			{
				this.uisWidthAngle = value;

				this.OnPropertyChanged(nameof(this.UISWidthAngle));
			}
		}

		/// <summary>
		/// The start of the 2nd coil's UIS acceptance window.
		/// </summary>
		public double UIS2StartAngle
		{
			get => this.uis2StartAngle;

			set
			{
				this.uis2StartAngle = value;

				this.OnPropertyChanged(nameof(this.UIS2StartAngle));
			}
		}

		/// <summary>
		/// The width of the 2nd coil's UIS acceptance window.
		/// </summary>
		public double UIS2WidthAngle
		{
			get => this.uis2WidthAngle;

			set
			{
				this.uis2WidthAngle = value;

				this.OnPropertyChanged(nameof(this.UIS2WidthAngle));
			}
		}

		/// <summary>
		/// The centre of the (unsigned) BIP acceptance window.
		/// </summary>
		public int BIPCentre
		{
			get => this.bipCentre;

			set
			{
				this.bipCentre = value;

				this.OnPropertyChanged(nameof(this.BIPCentre));
			}
		}

		/// <summary>
		/// The half-width of the (unsigned) BIP acceptance window.
		/// </summary>
		public int BIPTolerance
		{
			get => this.bipTolerance;

			set
			{
				this.bipTolerance = value;

				this.OnPropertyChanged(nameof(this.BIPTolerance));
			}
		}

		/// <summary>
		/// Gets or sets whether this step will override the pulse profile settings.
		/// </summary>
		public bool PulseProfileOverride
		{
			// The override is on whenever any profile is held, so loading a step with a profile
			// also turns it on. Turning it on replaces the current profile with a fresh
			// CrPulseProfileUser, and turning it off drops it.
			get => this.useCustomPulseWaveform != null;

			set
			{
				this.useCustomPulseWaveform = value
					                              ? new CrPulseProfileUser()
					                              : null;

				this.OnPropertyChanged(nameof(this.PulseProfileOverride));
			}
		}

		/// <summary>
		/// Gets or sets the pulse profile.
		/// </summary>
		public CrPulseProfile PulseProfile
		{
			get => this.useCustomPulseWaveform;

			set
			{
				this.useCustomPulseWaveform = value;

				this.OnPropertyChanged(nameof(this.PulseProfile));
			}
		}

		/// <summary>
		/// Gets or sets the pulse count for this step.
		/// </summary>
		public int PulseCount
		{
			get
			{
				return this.pulseCount;
			}

			set
			{
				this.pulseCount = value < 0
					                  ? 0
					                  : value;

				this.OnPropertyChanged("PulseCount");
			}
		}

		public int CycleCount
		{
			get
			{
				return this.cycleCount;
			}

			set
			{
				this.cycleCount = value < 0
					                  ? 0
					                  : value;

				this.OnPropertyChanged("CycleCount");
			}
		}

		/// <summary>
		/// Gets or sets max flow value.
		/// </summary>
		public double MaxFlow
		{
			get
			{
				return this.maxFlow;
			}

			set
			{
				this.maxFlow = value;

				this.OnPropertyChanged("MaxFlow");
			}
		}

		/// <summary>
		/// MaxFlow is the larger of the flow and overflow upper bounds times 1.5, but never under
		/// 10. Upper bounds of 12 and 4 give 18; bounds of 5 and 3 give 7.5, which is raised to 10.
		/// </summary>
		private void UpdateMaxFlow()
		{
			double highestFlow = this.FlowUpperBound >= this.OverflowUpperBound
				                     ? this.FlowUpperBound
				                     : this.OverflowUpperBound;

			if (highestFlow * MaxFlowMargin < MinimumMaxFlow)
			{
				this.MaxFlow = MinimumMaxFlow;

				return;
			}

			this.MaxFlow = highestFlow * MaxFlowMargin;
		}

		/// <summary>
		/// Gets or sets the CodingBaseValue value.
		/// </summary>
		public double? CodingBaseValue
		{
			get
			{
				return this.codingBaseValue;
			}

			set
			{
				this.codingBaseValue = value;

				this.OnPropertyChanged("CodingBaseValue");
			}
		}

		public System.Tuple<double, double> CodingTolerance
		{
			get => this.codingTolerance;

			set
			{
				this.codingTolerance = value;

				this.OnPropertyChanged(nameof(this.CodingTolerance));
			}
		}

		/// <summary>
		/// Gets or sets the  FlowLowerBound value.
		/// </summary>
		public double FlowLowerBound
		{
			get
			{
				return this.flowLowerBound;
			}

			set
			{
				// Bounds are clamped at zero. A lower bound raised above the upper bound drags the
				// upper bound up to it, and that setter also updates MaxFlow.
				if (value < 0)
				{
					this.flowLowerBound = 0;
				}
				else
				{
					this.flowLowerBound = value;
				}

				this.OnPropertyChanged("FlowLowerBound");
				this.OnPropertyChanged("FlowBounds");

				// The check runs after the change is reported, so bindings briefly see lower above
				// upper before the upper bound follows.
				if (this.FlowLowerBound > this.FlowUpperBound)
				{
					this.FlowUpperBound = this.FlowLowerBound;
				}
			}
		}

		/// <summary>
		/// Gets or sets the  FlowUpperBound value.
		/// </summary>
		public double FlowUpperBound
		{
			get
			{
				return this.flowUpperBound;
			}

			set
			{
				if (value < 0)
				{
					this.flowUpperBound = 0;
				}
				else
				{
					this.flowUpperBound = value;
				}

				// MaxFlow is recomputed before the lower bound is adjusted; pulling the lower
				// bound down never changes MaxFlow.
				this.UpdateMaxFlow();

				this.OnPropertyChanged("FlowUpperBound");
				this.OnPropertyChanged("FlowBounds");

				// Lowering the upper bound below the lower bound pulls the lower bound down to
				// match. The nested setter finds the bounds equal and does not call back.
				if (this.FlowLowerBound > this.FlowUpperBound)
				{
					this.FlowLowerBound = this.FlowUpperBound;
				}
			}
		}

		/// <summary>
		/// Gets or sets OverflowLowerBound value.
		/// </summary>
		public double OverflowLowerBound
		{
			get
			{
				return this.overflowLowerBound;
			}

			set
			{
				if (value < 0)
				{
					this.overflowLowerBound = 0;
				}
				else
				{
					this.overflowLowerBound = value;
				}

				this.OnPropertyChanged(nameof(this.OverflowLowerBound));
				this.OnPropertyChanged(nameof(this.OverflowBounds));

				// Same rule as the flow bounds: an upper bound below the lower bound is raised to
				// it.
				if (this.OverflowLowerBound > this.OverflowUpperBound)
				{
					this.OverflowUpperBound = this.OverflowLowerBound;
				}
			}
		}

		/// <summary>
		/// Gets or sets OverflowUpperBound value.
		/// </summary>
		public double OverflowUpperBound
		{
			get
			{
				return this.overflowUpperBound;
			}

			set
			{
				if (value < 0)
				{
					this.overflowUpperBound = 0;
				}
				else
				{
					this.overflowUpperBound = value;
				}

				this.UpdateMaxFlow();

				this.OnPropertyChanged(nameof(this.OverflowUpperBound));
				this.OnPropertyChanged(nameof(this.OverflowBounds));

				// Lowering the overflow upper bound pulls the lower bound down with it.
				if (this.OverflowLowerBound > this.OverflowUpperBound)
				{
					this.OverflowLowerBound = this.OverflowUpperBound;
				}
			}
		}

		public System.Collections.Generic.IList<double> CodingBounds
		{
			get
			{
				if (!this.CodingBaseValue.HasValue ||
				    this.CodingTolerance == null)
				{
					// An empty list is returned when coding is not set, so consumers must check
					// the count before indexing.
					return new System.Collections.Generic.List<double>();
				}

				// Coding tolerances may differ on each side: base 100 with tolerances 3 and 5
				// gives bounds 97 and 105.
				return new[]
				       {
					       this.CodingBaseValue.Value
					       - this.CodingTolerance.Item1,
					       this.CodingBaseValue.Value
					       + this.CodingTolerance.Item2
				       };
			}
		}

		public System.Collections.Generic.IList<double> FlowBounds
		{
			get
			{
				return new[]
				       {
					       this.FlowLowerBound,
					       this.FlowUpperBound
				       };
			}
		}

		public System.Collections.Generic.IList<double> OverflowBounds
		{
			get
			{
				return new[]
				       {
					       this.OverflowLowerBound,
					       this.OverflowUpperBound
				       };
			}
		}

		/// <summary>
		/// Gets or sets the PulsesPerMinute value.
		/// </summary>
		public int PulsesPerMinute
		{
			get
			{
				return this.pulsesPerMinue;
			}

			set
			{
				// Any value under 1, including zero and negatives, becomes 58 rather than being
				// clamped to zero like the other counts.
				if (value < 1)
				{
					this.pulsesPerMinue = 58;
				}
				else
				{
					this.pulsesPerMinue = value;
				}

				this.OnPropertyChanged("PulsesPerMinute");
			}
		}

		/// <summary>
		/// Gets or sets the PreparePulseCount value.
		/// </summary>
		public int PreparePulseCount
		{
			get
			{
				return this.preparePulseCount;
			}

			set
			{
				if (value < 0)
				{
					this.preparePulseCount = 0;
				}
				else
				{
					this.preparePulseCount = value;
				}

				this.OnPropertyChanged("PreparePulseCount");
			}
		}

		/// <summary>
		/// Gets or sets the SelectedForTest value.
		/// </summary>
		public bool SelectedForTest
		{
			get
			{
				return this.selectedForTest;
			}

			set
			{
				this.selectedForTest = value;
				this.OnPropertyChanged("SelectedForTest");
			}
		}

		/// <summary>
		/// Gets or sets the IsLeakTest value.
		/// </summary>
		public bool IsLeakTest
		{
			get
			{
				return this.isLeakTest;
			}

			set
			{
				this.isLeakTest = value;
				this.OnPropertyChanged("IsLeakTest");
			}
		}

		/// <summary>
		/// Gets or sets the DeleteItemCommand value.
		/// </summary>
		public ICommand DeleteItemCommand
		{
			get => this.deleteItemCommand;
			set => this.deleteItemCommand = value;
		}

		/// <summary>
		/// Gets or sets the AddResultCommand value.
		/// </summary>
		public ICommand AddResultCommand
		{
			get => this.addResultCommand;
			set => this.addResultCommand = value;
		}

		/// <summary>
		/// Gets or sets the EditCorrectionsCommand value.
		/// </summary>
		public ICommand EditCorrectionsCommand
		{
			get => this.editCorrectionsCommand;
			set => this.editCorrectionsCommand = value;
		}

		/// <summary>
		/// Returns a clone of this view model.
		/// </summary>
		/// <returns>A clone of this view model, containing the same data.</returns>
		public TestPlanStepViewModel Clone()
		{
			// Only the listed fields are copied; pulse, angle, coding and count values keep the
			// factory defaults. Lower bounds are set before upper bounds, so the clone's bound
			// setters leave the copied pairs as they are.
			var testPlanStep = new TestPlanStepViewModel();
			testPlanStep.DescriptionOfStep = this.DescriptionOfStep;
			testPlanStep.FlowLowerBound = this.FlowLowerBound;
			testPlanStep.FlowUpperBound = this.FlowUpperBound;
			testPlanStep.ControllableNotContactedDevice =
				this.ControllableNotContactedDevice;
			testPlanStep.ControllablePoll = this.ControllablePoll;
			testPlanStep.ControllableOutlierRejectionError =
				this.ControllableOutlierRejectionError;
			testPlanStep.MinimiumAllowablePressure =
				this.MinimiumAllowablePressure;
			testPlanStep.OverflowLowerBound = this.OverflowLowerBound;
			testPlanStep.OverflowUpperBound = this.OverflowUpperBound;
			testPlanStep.MaximumAllowablePressure =
				this.MaximumAllowablePressure;
			testPlanStep.StepTimeout = this.StepTimeout;
			testPlanStep.NumberOfAttempts = this.NumberOfAttempts;
			testPlanStep.AutomaticallyCanFail = this.AutomaticallyCanFail;
			testPlanStep.IsLeakTest = this.IsLeakTest;
			// The clone shares the same step object rather than a copy.
			testPlanStep.TestPlanStep = this.TestPlanStep;

			return testPlanStep;
		}

		/// <summary>The step's index in its plan, read from the plan step.</summary>
		public int StepIndex => TestPlanStep?.Step_index ?? 0;
		public double PressureDefaultsToClosingPressure { get; set; }
		public double PressureDefaultsToNegotiatedInjectorClosingPressure { get; set; }
		public int ResultCount { get; set; }
		public int FuelAmountUg { get; set; }
		public int Frequency { get; set; }
		public int StepPeriodmS { get; set; }
		public double CorrectedVoltage { get; set; }
		public double FuelPulseElectricTime { get; set; }
		public double FuelPulsePressure { get; set; }
		public int FluidIdWord { get; set; }
		public VoltageType VoltageType { get; set; }
	}

	public enum VoltageType
	{
		SMOOTH
	}
}
