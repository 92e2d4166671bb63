using Newtonsoft.Json;
using Cascade.Model.Coding;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Cascade.Model.Coding.Bosch;
using Cascade.Model.DeviceCommunication;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// Контейнер тестплана
    /// </summary>
    [XmlInclude(typeof(CrManufacturerBosch))]
    [XmlInclude(typeof(CrManufacturerBoschNew))]
    [XmlInclude(typeof(CrManufacturerBoschDCI2))]
    // [XmlInclude(typeof(CrManufacturerBoschUIS))] (its class is out of the build: README)
    [XmlInclude(typeof(CrManufacturerBridelix))]
    [XmlInclude(typeof(Testplans.BridelixUIS.CrManufacturerBridelixUIS))]
    [XmlInclude(typeof(Testplans.BridelixUIS.CrManufacturerVDOUIS))]
    [XmlInclude(typeof(Testplans.BridelixUIS.CrManufacturer4pinUIS))]
    [XmlInclude(typeof(Testplans.CatepillarUIS.CrManufacturerCatepillarUIS))]
    [XmlInclude(typeof(CrManufacturerUser))]
    [XmlInclude(typeof(CrManufacturerUserUIS))]
    [XmlInclude(typeof(CrManufacturerUserBosch))]
    [XmlInclude(typeof(CrManufacturerUserBridelix))]
    [XmlInclude(typeof(CrManufacturerUserValderia))]
    [XmlInclude(typeof(PrManufacturerUser))]
    [XmlInclude(typeof(CrManufacturerValderia))]
    [XmlInclude(typeof(CrManufacturerSiemens))]
    [XmlInclude(typeof(CrManufacturerFenberen))]
    [XmlInclude(typeof(CrManufactureriArt))]
    [XmlInclude(typeof(CrManufacturerHEUI))]
    // [XmlInclude(typeof(PetrolBase.PrManufacturerPetrol))] (its class is out of the build: README)
    [XmlInclude(typeof(PetrolBase.PrManufacturerPetrol6bar))]
    // [XmlInclude(typeof(PetrolBase.PrManufacturerPetrolBoschPiezo))] (its class is out of the build: README)
    // [XmlInclude(typeof(PetrolBase.PrManufacturerPetrolVDO))] (its class is out of the build: README)
    [XmlRoot("CrManufacturer")]
    public abstract class CrManufacturer : FactoryDatabaseMember, ICrManufacturer
    {
        /// <summary>
        /// A const is not serialized as an instance member anyway; this count is separate from the
        /// number of XmlInclude types listed on the class.
        /// </summary>
        [XmlIgnore]
        public const int ManufacturersCount = 5;

        private ManufacturerType _type;
        public ManufacturerType ManufacturerType
        {
            get { return _type; }
            set { _type = value; }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// The injector list is kept out of the XML, so after Deserialize it is null until filled
        /// again, for example from GetInjectorsList.
        /// </summary>
        [XmlIgnore]
        private List<ICrInjector> _injectorsList;
        [XmlIgnore]
        public List<ICrInjector> InjectorsList
        {
            get { return _injectorsList; }
            set { _injectorsList = value; }
        }

        /// <summary>
        /// The name shown for the maker in the selection dialog; its Name when it sets none.
        /// </summary>
        private string _label;
        public string Label { get => _label ?? Name; set => _label = value; }

        public uint Id { get; set; }

        /// <summary>
        /// The maker's project in the factory database (UIS makers).
        /// </summary>
        public int ProjectID { get; set; }

        /// <summary>
        /// The maker's factory plans: its injectors, once listed by GetInjectorsList.
        /// </summary>
        [XmlIgnore]
        public List<ICrInjector> TestPlans => InjectorsList ?? new List<ICrInjector>();

        /// <summary>
        /// Opens a factory plan of this maker: the injector's pulse profile and its plan's steps
        /// (once) are loaded, then the injector becomes the selected one. A profile missing from the
        /// database stops the open with an error and the selection stays as it was.
        /// </summary>
        public async Task OpenTestPlan(CrInjector injector)
        {
            if (injector.PulseProfile != null && injector.PulseProfile.Id != 0)
            {
                await injector.PulseProfile.LoadAsync();
            }
            await injector.GetTestplansList();
            // Steps are loaded once, as the module loads them: a plan opened again keeps its steps.
            if (injector.Testplan != null && injector.Testplan.Steps == null)
            {
                await injector.Testplan.LoadStepsAsync();
            }
            SelectedInjector = injector;
        }

        private CrInjector _selectedInjector;
        public CrInjector SelectedInjector
        {
            get { return _selectedInjector; }
            set { _selectedInjector = value; }
        }

        /// <summary>
        /// The injector a user plan or result file holds: the selected one.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public CrInjector Injector
        {
            get { return SelectedInjector; }
            set { SelectedInjector = value; }
        }

        public void SetInjector(CrInjector injector) => SelectedInjector = injector;

        /// <summary>
        /// Writes the maker as a user plan file (JSON, see CrInjector.LoadFromJSON); errors are
        /// thrown to the caller.
        /// </summary>
        public void Save(Stream stream)
        {
            using (StreamWriter writer = new StreamWriter(stream, new System.Text.UTF8Encoding(false), 1024, true))
                writer.Write(JsonConvert.SerializeObject(this, typeof(CrManufacturer), CrInjector.JsonSettings));
        }

        [XmlIgnore]
        private string _injectorsTableName;
        [XmlIgnore]
        protected string InjectorsTableName
        {
            get { return _injectorsTableName; }
            set { _injectorsTableName = value; }
        }

        /// <summary>
        /// Serializing with the abstract base type as root relies on the XmlInclude list above; a
        /// derived type missing from that list fails here. Any failure is shown to the user rather
        /// than thrown, so a partially written stream may remain.
        /// </summary>
        public void Serialize(Stream stream)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(CrManufacturer));
                serializer.Serialize(stream, this);
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Returns null on any failure, including malformed XML or an unlisted derived type, and
        /// only logs the message, so callers must check for null.
        /// </summary>
        public static CrManufacturer Deserialize(Stream stream)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(CrManufacturer));
            try
            {
                return (CrManufacturer)serializer.Deserialize(stream);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("CrManufacturer Deserialize: Ошибка " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Each manufacturer supplies its injector list asynchronously.
        /// </summary>
        public abstract System.Threading.Tasks.Task<List<ICrInjector>> GetInjectorsList();

    }
}
