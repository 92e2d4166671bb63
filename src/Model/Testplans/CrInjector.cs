/*
 * Abstract base for injector records that joins identifying and production fields with plan
 * selection and two file forms. Subclasses supply the plan list through GetTestplansList;
 * SetTestplanType picks one plan from it, and Testplan otherwise falls back to the coding or check
 * plan in the protected TestplansList. The XmlInclude list lets one XmlSerializer built on the
 * base type write and read any listed subclass. Members marked XmlIgnore stay out of that XML and
 * of the JSON plan files alike. User plan and result files hold a maker object rather than a bare
 * injector, so saving reads the file's maker, swaps in the injector and writes it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// Each XmlInclude registers a subclass with the serializer built on typeof(CrInjector) in
    /// Serialize and Deserialize, which then records the concrete type with xsi:type; a subclass
    /// missing from this list makes serialization throw for that instance.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(CrInjectorBosch))]
    [XmlInclude(typeof(CrInjectorBoschNew))]
    [XmlInclude(typeof(CrInjectorBoschSolenoid))]
    [XmlInclude(typeof(CrInjectorBoschPiezo))]
    [XmlInclude(typeof(CrInjectorBridelix))]
    [XmlInclude(typeof(CrInjectorBridelixC3i))]
    [XmlInclude(typeof(CrInjectorBridelixC4i))]
    [XmlInclude(typeof(CrInjectorValderia))]
    [XmlInclude(typeof(CrInjectorSiemens))]
    [XmlInclude(typeof(CrInjectorUser))]
    [XmlInclude(typeof(CrInjectorUserUIS))]
    [XmlInclude(typeof(PrInjectorUser))]
    [XmlInclude(typeof(CrInjectorFenberen))]
    // [XmlInclude(typeof(CrInjectorBoschUIS))] (its class is out of the build: README)
    [XmlInclude(typeof(CrInjectorBridelixUIS))]
    [XmlInclude(typeof(CrInjectorCatepillarUIS))]
    [XmlInclude(typeof(PrInjectorPetrol6bar))]
    // [XmlInclude(typeof(PrInjectorPetrolVDO))] (its class is out of the build: README)
    // [XmlInclude(typeof(PrInjectorPetrolBoschPiezo))] (its class is out of the build: README)
    // [XmlInclude(typeof(PrInjectorPetrol))] (its class is out of the build: README)
    public abstract class CrInjector : FactoryDatabaseMember, ICrInjector, ICorrectionsTargetInterface
    {
        /// <summary>The injector's information text, when it has one.</summary>
        [XmlIgnore]
        public string Information { get; set; }

        #region Testplans

        public abstract Task<List<CrTestPlan>> GetTestplansList();

        #endregion
        
        #region Properties

        public uint Id { get; set; }

        public string Name { get; set; }

        public string PartNumber { get; set; }

        public string Code { get; set; }

        public int Correction { get; set; }

        public uint SortId { get; set; }

        public int Year { get; set; }

        public int Week { get; set; }

        public ChipFamily ChipType { get; set; }

        public McVersion Mc { get; set; }

        public string Lot { get; set; }

        public string InjectorInfo { get; set; }

        // The maker's numbers of the injector as the factory database gives them.
        public string ManufacturerPartNumber { get; set; }

        public string ManufacturerAssemblyCode { get; set; }

        public uint ProgrammingCheckSum { get; set; }

        /// <summary>
        /// MemberwiseClone gives a shallow copy, so the clone shares reference members such as
        /// Parameters, PulseProfile, Corrections and the plan list with the original, and changes
        /// made through either object show in both.
        /// </summary>
        public CrInjector Clone()
        {
            return (CrInjector)MemberwiseClone();
        }

        [XmlIgnore]
        public TestPlanInfo TestPlanInfo
        {
            get;
            set;
        }

        [XmlIgnore]
        public bool Normality
        {
            get;
            set;
        }

        public virtual string Info
        {
            get;
            set;
        }

        public virtual string InjectorHolder
        {
            get;
            set;
        }

        [XmlIgnore]
        public string Source
        {
            get;
            set;
        }

        /// <summary>
        /// Stays null until a caller assigns a list, so readers must allow for null rather than an
        /// empty list.
        /// </summary>
        [XmlIgnore]
        public List<Correction> Corrections
        {
            get;
            set;
        } = null;

        private string filename;

        [XmlIgnore]
        public string FileName
        {
            get => filename;
            set => filename = value;
        }
        
        private string identificator;
        public string Identificator
        {
            get => identificator;
            set => identificator = value;
        }

        private uint _data_record_id = 0;
        public uint DataRecordID
        {
            get => _data_record_id;
            set => _data_record_id = value;
        }

        /// <summary>
        /// Null, whether never set or set explicitly, makes the getter report "Cascade"; assigning
        /// any other string, including an empty one, replaces that default.
        /// </summary>
        private string _Origin = null;
        public string Origin
        {
            get => _Origin ?? "Cascade";
            set
            {
                _Origin = value;
            }
        }

        private DateTime creationDate;

        public DateTime CreationDate
        {
            get => creationDate;
            set => creationDate = value;
        }

        private CrPulseProfile pulseProfile = null;

        public CrPulseProfile PulseProfile
        {
            get => pulseProfile;
            set => pulseProfile = value;
        }

        /// <summary>
        /// Plan list that Testplan and the plan-presence properties read; it is null until set, and
        /// Deserialize clears it.
        /// </summary>
        private List<CrTestPlan> testplansList = null;

        protected List<CrTestPlan> TestplansList
        {
            get => testplansList;
            set => testplansList = value;
        }

        /// <summary>
        /// Awaits the subclass's list and stores the first plan whose type matches, returning true
        /// only when one was found; with no match Testplan is set to null, so its getter falls back
        /// again to the coding or check plan.
        /// </summary>
        public async Task<bool> SetTestplanType(TestPlanType type)
        {
            List<CrTestPlan> tps = await GetTestplansList();
            // A null list leaves the current Testplan untouched and reports false.
            if (tps == null) return false;
            
            Testplan = tps.Find(a => a.TestPlanType == type);

            if (Testplan != null) return true;
            else return false;
        }

        public event EventHandler CorrectionsObjectChangedEvent;

        private CrTestPlan _Testplan;

        /// <summary>
        /// An explicitly set plan wins; otherwise the getter works the answer out on each read
        /// without storing it, so later changes to TestplansList show at once.
        /// </summary>
        public CrTestPlan Testplan
        {
            get
            {
                
                if (_Testplan == null)
                {
                    if (TestplansList == null) return null;
                    else
                    {
                        // Coding comes first: a list holding both a check plan and a coding plan
                        // yields the coding plan, and a list holding only a check plan yields that
                        // check plan; with neither, null is returned.
                        CrTestPlan tp = TestplansList.Find(a => a.TestPlanType == TestPlanType.TESTPLAN_TYPE_CODING);

                        if (tp == null)
                        {
                            tp = TestplansList.Find(a => a.TestPlanType == TestPlanType.TESTPLAN_TYPE_CHECK);
                        }

                        return tp;
                    }
                }

                return _Testplan;
            }

            set
            {
                _Testplan = value;
            }
        }



        [XmlIgnore]
        public virtual bool CodingPlanPresent
        {
            get
            {
                if (TestplansList == null) return false;
                else
                {
                    return TestplansList.Where(a => a.TestPlanType == TestPlanType.TESTPLAN_TYPE_CHECK).Count() > 0;
                }
            }
            set
            {
            }
        }

        [XmlIgnore]
        public virtual bool TestingPlanPresent
        {
            get
            {
                if (TestplansList == null) return false;
                else
                {
                    return TestplansList.Where(a => a.TestPlanType == TestPlanType.TESTPLAN_TYPE_CODING).Count() > 0;
                }
            }
            set
            {
            }
        }

        /// <summary>
        /// True only when a list exists and none of its plans has the invalid type, so an empty
        /// list counts as valid and a null list as not. It is not XmlIgnore, so the computed value
        /// is written out, and the empty setter accepts it back on reading and drops it.
        /// </summary>
        public virtual bool TestPlanValid
        {
            get
            {
                if (TestplansList == null) return false;
                else
                {
                    return TestplansList.Where(a => a.TestPlanType == TestPlanType.TESTPLAN_INVALID).Count() < 1;
                }
            }
            set
            {
            }
        }

        private string testplansTableName = null;

        [XmlIgnore]
        public string TestplansTableName
        {
            get => testplansTableName;
            set => testplansTableName = value;
        }


        private string pulseProfilesTableName = null;

        [XmlIgnore]
        protected string PulseProfilesTableName
        {
            get => pulseProfilesTableName;
            set => pulseProfilesTableName = value;
        }

        CorrectionsObject _CorrectionsObject;

        [XmlIgnore]
        public CorrectionsObject CorrectionsObject
        {
            get => _CorrectionsObject;
            set => _CorrectionsObject = value;
        }

        public double ResponseTime
        {
            get;
            set;
        }

        #endregion


        #region Serialize and Deserialize

        /// <summary>
        /// Building the serializer on the base type instead of GetType() keeps the XML readable by
        /// Deserialize, which also builds on the base type.
        /// </summary>
        public  void Serialize(Stream stream)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(CrInjector));
            serializer.Serialize(stream, this);
        }

        /// <summary>
        /// The cast holds for any type listed in the XmlInclude attributes, because the XML names
        /// the concrete subclass.
        /// </summary>
        public static CrInjector Deserialize(Stream stream)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(CrInjector));

            CrInjector cr = (CrInjector)serializer.Deserialize(stream);
            
            // A freshly read injector starts with no plan list, so Testplan returns only a plan
            // restored from the XML and TestPlanValid reads false until a list is set.
            cr.TestplansList = null;

            return cr;
        }

        #endregion

        #region Methods

        public void CorrectionsObjectChangedHandler(object sender, EventArgs e)
        {
        }

        public void CreateCorrectionObject(uint? correction_object_id)
        {
        }

        public void UpdateCorrectionsID(uint id)
        {
        }

        public async Task LoadCorrectionObject(uint correction_object_id)
        {
            
        }
        #endregion

        public DateTime ImportDate { get; set; }
        public string SerialNumber { get; set; }
        public string Customer { get; set; }
        public DateTime TestDate { get; set; }

        public string CrInjCode2 { get; set; }
        [XmlIgnore]
        public InjectorType InjectorType { get; set; }
        /// <summary>
        /// Created with the object, so it is non-null unless a caller or the serialized data
        /// replaces it.
        /// </summary>
        public CrInjectorParameters Parameters { get; set; } = new CrInjectorParameters();

        public string ArtNr { get; set; }
        public string BarcodeString { get; set; }
        public TestPlanInfo InjectorTestplanInfo { get; set; }
        public DateTime MeasurementDate { get; set; }
        public uint SequenceNumber { get; set; }

        #region User plan and result files

        /// <summary>
        /// A user plan or result file holds its maker as JSON, each object with its type, so the
        /// maker, injector, plan and step kinds come back as they were written.
        /// </summary>
        public static readonly Newtonsoft.Json.JsonSerializerSettings JsonSettings = new Newtonsoft.Json.JsonSerializerSettings
        {
            TypeNameHandling = Newtonsoft.Json.TypeNameHandling.Auto,
            ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore,
            ContractResolver = new PlanFileContractResolver()
        };

        /// <summary>
        /// A plan file keeps what the XML form keeps: members marked XmlIgnore (run-time state,
        /// database links, view objects) are left out.
        /// </summary>
        private class PlanFileContractResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            /// <summary>
            /// Keeps the default contract for each member and only marks XmlIgnore members as
            /// ignored, so the JSON form leaves out the same run-time fields as the XML form.
            /// </summary>
            protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(System.Reflection.MemberInfo member, Newtonsoft.Json.MemberSerialization memberSerialization)
            {
                Newtonsoft.Json.Serialization.JsonProperty property = base.CreateProperty(member, memberSerialization);
                // Passing true also looks for the attribute through inheritance.
                if (member.IsDefined(typeof(XmlIgnoreAttribute), true)) property.Ignored = true;
                return property;
            }
        }

        public static string GetCrJsonUserFolder() => SoftwareConfiguration.UserTestPlanFolderDefaultPath;

        public static string GetCrJsonResultFolder() => SoftwareConfiguration.UserResultsFolderDefaultPath;

        /// <summary>
        /// Reads the maker a user plan or result file holds; malformed text throws with the
        /// reader's message.
        /// </summary>
        public static object LoadFromJSON(Stream stream)
        {
            // The reader detects a byte-order mark and is told to leave the stream open, so the
            // caller still owns the stream and must dispose it. The return type is object, but the
            // value is a CrManufacturer, and the type names written under TypeNameHandling.Auto
            // bring back the subclasses.
            using (StreamReader reader = new StreamReader(stream, System.Text.Encoding.UTF8, true, 1024, true))
                return Newtonsoft.Json.JsonConvert.DeserializeObject<CrManufacturer>(reader.ReadToEnd(), JsonSettings);
        }

        /// <summary>
        /// Writes the file at path again in the current form, with this injector in its maker.
        /// </summary>
        public static void SaveToJSON(CrInjector injector, string path)
        {
            // The file at path must already exist, since it is opened for reading first to recover
            // its maker.
            CrManufacturer maker;
            // The read stream is closed before File.Create, which truncates the file; creating the
            // file before reading would leave nothing to read.
            using (Stream stream = File.OpenRead(path))
                maker = (CrManufacturer)LoadFromJSON(stream);
            // Only the maker's injector is replaced; everything else the file held is written back
            // as it was read.
            maker.Injector = injector;
            using (Stream stream = File.Create(path))
                maker.Save(stream);
        }

        #endregion
    }
}
