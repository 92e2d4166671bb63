/*
 * Defines the XML-serializable measurement step of a test plan, holding its limits, timing, flags
 * and the list of results recorded for it. XmlInclude lists the derived step types that the
 * serializer must recognize when one of them appears where this type is expected. The constructor
 * switches off stabilization and device initialization and writes fixed limit values into the
 * inherited fields. Most members are plain read/write properties, so they round-trip through XML
 * as elements, while Injector and MeasurementData are excluded and carry runtime-only data.
 */
using System.Xml.Serialization;

namespace Cascade.Model.Testplans
{
    [XmlInclude(typeof(CrTestPlanStepBoschISA))]
    [XmlInclude(typeof(CrTestPlanStepMeasureBosch))]
    [XmlInclude(typeof(CrTestPlanStepSiemensCoding))]
    public class CrTestPlanStepMeasure : CrTestPlanStep
    {
        public double Lower { get; set; }
        public double Upper { get; set; }
        public double Left { get; set; }
        public double Right { get; set; }
        public bool LowerUpperChecked { get; set; }
        public bool LeftRightChecked { get; set; }
        public int Mode { get; set; }
        public int DelayOn { get; set; }
        public int DelayOff { get; set; }
        public string Remark { get; set; }
        public string MeasurementId { get; set; }
        public bool ShowMessageBox { get; set; }
        public bool ShowInLog { get; set; }
        public int TimeoutAborted { get; set; }
        public bool DoNotShowOnEquipmentPage { get; set; }
        public int NumberOfDropsToMeasure { get; set; }

        private bool _canMeasurementEndTest;

        private bool _canValidResultEndTest;

        private ResultsList _results;

        /// <summary>
        /// Backed by a private field with no extra logic, so it serializes like the auto-properties
        /// around it.
        /// </summary>
        public bool CanMeasurementEndTest
        {
            get
            {
                return this._canMeasurementEndTest;
            }
            set
            {
                this._canMeasurementEndTest = value;
            }
        }

        public bool CanValidResultEndTest
        {
            get
            {
                return this._canValidResultEndTest;
            }
            set
            {
                this._canValidResultEndTest = value;
            }
        }

        /// <summary>
        /// These assignments override whatever CrTestPlanStep sets for the same fields, so every
        /// new or deserialized measurement step starts from these limits before XML values are
        /// applied.
        /// </summary>
        public CrTestPlanStepMeasure()
        {
            base.Stabilization_Used = false;
            base.Device_Initialization_Used = false;
            base.Volume_Min = 204.37782f;
            base.Volume_Max = 0f;
            base.Pressure_Min = -3.4028235E+38f;
            base.Pressure_Max = -3.4028235E+38f;
            base.Density_Min = -2f;
            base.Density_Max = -2f;
            base.Inject_Min = 0u;
            base.Inject_Max = 0u;
            base.Temperature_Min = -340.28235f;
            base.Temperature_Max = -340.28235f;
        }

        /// <summary>
        /// Written as a "Results" element with one "Result" child per entry; the backing field is
        /// never created here, so Results is null until something assigns it.
        /// </summary>
        [XmlArray("Results")]
        [XmlArrayItem(ElementName = "Result")]
        public ResultsList Results
        {
            get
            {
                return this._results;
            }
            set
            {
                this._results = value;
            }
        }

        public int _Pressure { get; set; }
        public bool AutoConfirm { get; set; }
        /// <summary>
        /// Excluded from XML, so after loading a plan this stays null until code sets it.
        /// </summary>
        [XmlIgnore]
        public Injector Injector { get; set; }
        public bool IsPressureStep { get; set; }
        public bool LogginEnabled { get; set; }
        public bool MeasureInjectionQuantity { get; set; }
        public bool MeasureLeakage { get; set; }
        /// <summary>
        /// Also excluded from XML; it is default after loading and only holds data set at run time.
        /// </summary>
        [XmlIgnore]
        public System.Tuple<double, double> MeasurementData { get; set; }
        public double StartTime { get; set; }
        public double EndTime { get; set; }
        public double StartFlow { get; set; }
        public double EndFlow { get; set; }
        public double SettlingTime { get; set; }
        public double MeasureSeconds { get; set; }
        public bool MeasurementEnabled { get; set; }
        public bool ResultVisible { get; set; }
        public bool SkipMeasurement { get; set; }
        public int StepMaxTargetValue { get; set; }
        public int StepMinTargetValue { get; set; }
        public double StepUnlimitedMaxValue { get; set; }
        public double StepUnlimitedMinValue { get; set; }
        public bool TipStart { get; set; }
        public bool UseUnlimitedTresholds { get; set; }
    }
}
