/*
 * Abstract base for pulse profiles that XmlSerializer can store as any listed subclass. LoadAsync
 * reads a profile's values through the subclass's LoadPulseProfileData and then checks the row
 * count that load leaves in LastRowCount. A profile flagged as deserialized skips that read
 * entirely. A CorrectionsObject is built empty or loaded from the database, and its change event
 * is relayed to this profile's own CorrectionsObjectChangedEvent.
 */
using Cascade.Model.Coding;
using Cascade.Model.Coding.Bosch;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;
using Cascade.Resources;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Cascade.Model
{
    /// <summary>
    /// XmlInclude lets XmlSerializer write and read each listed subclass where the declared type is
    /// this abstract base; an unlisted subclass cannot be serialized that way.
    /// </summary>
    [Serializable()]
    [XmlInclude(typeof(CrPulseProfileBoschSolenoid))]
    [XmlInclude(typeof(CrPulseProfileBoschNewSolenoid))]
    [XmlInclude(typeof(CrPulseProfileBoschSolenoidTwoCoil))]
    [XmlInclude(typeof(CrPulseProfileBoschPiezo))]
    [XmlInclude(typeof(CrPulseProfileBoschUIS))]
    [XmlInclude(typeof(CrPulseProfileBridelixSolenoid))]
    [XmlInclude(typeof(CrPulseProfileValderiaSolenoid))]
    [XmlInclude(typeof(CrPulseProfileSiemensPiezo))]
    [XmlInclude(typeof(CrPulseProfileValderiaPiezo))]
    [XmlInclude(typeof(CrPulseProfileHEUISolenoid))]
    [XmlInclude(typeof(CrPulseProfileVDOChargePiezo))]
    [XmlInclude(typeof(CrPulseProfileUser))]
    [XmlInclude(typeof(CrPulseProfileUserUIS))]
    [XmlInclude(typeof(PrPulseProfileUser))]
    [XmlInclude(typeof(CrPulseProfileFenberenSolenoid))]
    [XmlInclude(typeof(PrPulseProfilePetrol))]
    [XmlInclude(typeof(PrPulseProfilePetrol6bar))]
    // [XmlInclude(typeof(PrPulseProfilePetrolVDO))] (its class is out of the build: README)
    // [XmlInclude(typeof(PrPulseProfilePetrolBoschPiezo))] (its class is out of the build: README)
    public abstract class CrPulseProfile : FactoryDatabaseMember, ICorrectionsTargetInterface
    {
        private List<Correction> _corrections;
        private int _dataRecordID;
        /// <summary>
        /// Set only by the typed constructor or the property; IsPiezoProfile is derived from it.
        /// </summary>
        private CrPulseProfileType _pulseProfileType;
        private int _id;
        private string _name;
        private string _pulseProfilesTableName;
        private CorrectionsObject _correctionsObject;

        /// <summary>The profile's named parameters, once loaded.</summary>
        [XmlIgnore]
        public Dictionary<string, double> Parameters { get; set; }

        /// <summary>
        /// Raised by CorrectionsObjectChangedHandler with this profile as sender and null event
        /// arguments, so subscribers must not read e.
        /// </summary>
        public event System.EventHandler CorrectionsObjectChangedEvent;

        /// <summary>
        /// Gives subclasses a parameterless base constructor, as serialization needs; the profile
        /// type then keeps the enum's default value until it is set.
        /// </summary>
        protected CrPulseProfile()
        {
        }

        protected CrPulseProfile(CrPulseProfileType type)
        {
            _pulseProfileType = type;
        }

        /// <summary>
        /// XmlIgnore keeps the correction list out of the XML.
        /// </summary>
        [XmlIgnore()]
        public virtual List<Correction> Corrections { get => _corrections; set => _corrections = value; }

        public int DataRecordID { get => _dataRecordID; set => _dataRecordID = value; }
        public CrPulseProfileType PulseProfileType { get => _pulseProfileType; set => _pulseProfileType = value; }

        [XmlIgnore()]
        public int Id { get => _id; set => _id = value; }
        public string Name { get => _name; set => _name = value; }

        /// <summary>
        /// A short text of the profile's main values, shown with its name.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The key column the profile tables are read by.
        /// </summary>
        public const string PrimaryKeyColumnName = "profile_id";

        /// <summary>
        /// LoadAsync depends on this leaving LastRowCount set to the number of rows read for this
        /// profile.
        /// </summary>
        public abstract Task LoadPulseProfileData();

        // A profile read from a plan file holds its values there; its Id is left out of the file.
        private bool _readFromPlanFile;

        /// <summary>
        /// A serializer that honors OnDeserialized calls this after reading the object, which makes
        /// LoadAsync leave the read values alone.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        private void OnReadFromPlanFile(System.Runtime.Serialization.StreamingContext context) => _readFromPlanFile = true;

        /// <summary>
        /// Loads the profile's values; a profile whose row is not in the database is an error. A
        /// profile read from a plan file keeps the values the file holds.
        /// </summary>
        public async Task LoadAsync()
        {
            // A deserialized profile returns here without touching the database or checking the
            // row count.
            if (_readFromPlanFile) return;
            await LoadPulseProfileData();
            // Zero rows means no row matched this profile; for Id 12 and Name "A", the message
            // reads "Pulse profile 12 (A) is not in the database."
            if (LastRowCount == 0)
            {
                throw new System.IO.InvalidDataException("Pulse profile " + Id + " (" + Name + ") is not in the database.");
            }
        }

        public abstract Task<CrPulseProfileUser> CloneAsUserProfile();

        /// <summary>
        /// Protected and left out of the XML; subclasses set it to name the table they read.
        /// </summary>
        [XmlIgnore()]
        protected string PulseProfilesTableName { get => _pulseProfilesTableName; set => _pulseProfilesTableName = value; }

        /// <summary>
        /// True only for the ten piezo types in the first group. Solenoid, HEUI and undefined types
        /// are listed as false, and any other enum value also falls through to false, so a new
        /// piezo type must be added to the first group.
        /// </summary>
        public bool IsPiezoProfile
        {
            get
            {
                switch (PulseProfileType)
                {
                    case CrPulseProfileType.PULSE_TYPE_BOSCH_PIEZO:
                    case CrPulseProfileType.PULSE_TYPE_BRIDELIX_PIEZO:
                    case CrPulseProfileType.PULSE_TYPE_VALDERIA_PIEZO:
                    case CrPulseProfileType.PULSE_TYPE_VDO_PIEZO:
                    case CrPulseProfileType.PULSE_TYPE_VDO_EURO5_PIEZO:
                    case CrPulseProfileType.PULSE_TYPE_CURRENT_PIEZO:
                    case CrPulseProfileType.PULSE_TYPE_VDO_EURO6_PIEZO:
                    case CrPulseProfileType.PULSE_TYPE_UIS_PIEZO:
                    case CrPulseProfileType.PULSE_TYPE_PETROL_PIEZO:
                    case CrPulseProfileType.PULSE_TYPE_UIS_PIEZO_CHARGE:
                    {
                        return true;
                    }

                    case CrPulseProfileType.PULSE_TYPE_BOSCH:
                    case CrPulseProfileType.PULSE_TYPE_BRIDELIX:
                    case CrPulseProfileType.PULSE_TYPE_VALDERIA:
                    case CrPulseProfileType.PULSE_TYPE_HEUI:
                    case CrPulseProfileType.PULSE_TYPE_UNDEFINED:
                    {
                        return false;
                    }

                    // Catches every enum value not named above, including values added to the enum
                    // later.
                    default:
                    {
                        return false;
                    }
                }
            }
        }

        [XmlIgnore()]
        public CorrectionsObject CorrectionsObject { get => _correctionsObject; set => _correctionsObject = value; }

        /// <summary>
        /// Public so CreateCorrectionObject and LoadCorrectionObject can subscribe it to the
        /// corrections object's change event.
        /// </summary>
        public void CorrectionsObjectChangedHandler(object sender, EventArgs e)
        {
            CorrectionsObjectChangedEvent?.Invoke(this, null);
        }

        /// <summary>
        /// Builds the corrections object without a database read and subscribes to it; a null id is
        /// passed straight to the constructor.
        /// </summary>
        public void CreateCorrectionObject(uint? correction_object_id)
        {
            CorrectionsObject = new CorrectionsObject(correction_object_id);
            CorrectionsObject.CorrectionsObjectChanged += CorrectionsObjectChangedHandler;
        }

        /// <summary>
        /// The subscription is added only after the load completes, so any change event raised
        /// during the load reaches no subscriber here.
        /// </summary>
        public async Task LoadCorrectionObject(uint correction_object_id)
        {
            CorrectionsObject = new CorrectionsObject(correction_object_id);
            await CorrectionsObject.LoadCorrectionsFromDB();
            CorrectionsObject.CorrectionsObjectChanged += CorrectionsObjectChangedHandler;
        }

        /// <summary>
        /// Does nothing when no corrections object has been created or loaded yet.
        /// </summary>
        public void UpdateCorrectionsID(uint id)
        {
            if (CorrectionsObject != null) CorrectionsObject.CorrectionsObjectID = id;
        }

        /// <summary>
        /// Stored separately from PulseProfileType; nothing here keeps it consistent with
        /// IsPiezoProfile.
        /// </summary>
        public bool IsSolenoidPulse { get; set; }

        /// <summary>Which voltage curve the pulse graph shows next to the pulse curve.</summary>
        public enum VoltageChoice { None, Both, EntirePulse }
        public VoltageChoice ShowVoltage { get; set; }
        public int ADCFrequency { get; set; }
        public int MinorVersion { get; set; }
        public string PulseId { get; set; }
        public int Version { get; set; }
        public bool IsDeactivated { get; set; }

        public string ProfileName { get; set; }
        /// <summary>The check value of a petrol profile (PrPulseProfilePetrol).</summary>
        public string BpCheck { get; set; }
        public string WesDescription { get; set; }
        public string AgentSpecifier { get; set; }
        public string Fuel { get; set; }
        public bool IsDefault { get; set; }
        public double FuelFlowTemperature { get; set; }
        public double FuelFlowTemperatureCalculated { get; set; }
        public double HighPressureFuelPumpOffsetBase { get; set; }
        public double EnergyOffsetQC { get; set; }
        public double DampingForceInverseBase { get; set; }
        public int StartTime { get; set; }
        public int MidWaitTime { get; set; }
        public int StopTime { get; set; }
        /// <summary>
        /// This numeric id and the string TestPlanId are separate properties; nothing here keeps
        /// the two in step.
        /// </summary>
        public uint TestplanID { get; set; }

        public string Code { get; set; }
        public double Curve { get; set; }
        public bool IsActive { get; set; }
        public string TestPlanId { get; set; }
        public double Time { get; set; }

        public int PartNumber { get; set; }
        /// <summary>
        /// Independent of Version and MinorVersion; no code here links them.
        /// </summary>
        public int Versionnumber { get; set; }

        public string FileType { get; set; }
    }
}
