using System.Xml.Serialization;
using System.Threading.Tasks;
using Cascade.Model.Coding;
using Cascade.Model.DeviceCommunication;
using System.Collections.Generic;

namespace Cascade.Model.Testplans
{
    using System.IO;
    using System;

    /// <summary>
    /// XmlSerializer only handles derived plan types listed here, so a new subclass must be added
    /// or serializing or loading it fails.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(CrTestPlanBosch))]
    [XmlInclude(typeof(CrTestPlanBoschNew))]
    [XmlInclude(typeof(CrTestPlanBridelix))]
    [XmlInclude(typeof(CrTestPlanBridelixC2I))]
    [XmlInclude(typeof(CrTestPlanBridelixC3I))]
    [XmlInclude(typeof(CrTestPlanBridelixC3IShort))]
    [XmlInclude(typeof(CrTestPlanBridelixC4I))]
    [XmlInclude(typeof(CrTestPlanBridelixRS))]
    // [XmlInclude(typeof(CrTestPlanValderia))] (its class is out of the build: README)
    [XmlInclude(typeof(CrTestPlanValderiaRS))]
    [XmlInclude(typeof(CrTestPlanValderiaOther))]
    [XmlInclude(typeof(CrTestPlanValderiaOtherDLW))]
    // [XmlInclude(typeof(CrTestPlanValderiaDLW))] (its class is out of the build: README)
    [XmlInclude(typeof(CrTestPlanSiemens))]
    [XmlInclude(typeof(CrTestPlanHEUI))]
    [XmlInclude(typeof(CrTestPlanUser))]
    [XmlInclude(typeof(CrTestPlanUserUIS))]
    [XmlInclude(typeof(PrTestPlanUser))]
    [XmlInclude(typeof(CrTestPlanFenberen))]
    // [XmlInclude(typeof(CrTestPlanValderiaDLC))] (its class is out of the build: README)
    // [XmlInclude(typeof(CrTestPlanBoschUIS))] (its class is out of the build: README)
    [XmlInclude(typeof(CrTestPlanBridelixUIS))]
    [XmlInclude(typeof(CrTestPlanCatepillarUIS))]
    [XmlInclude(typeof(CrTestPlan4pinUIS))]
    [XmlInclude(typeof(CrTestPlanBoschDCI2))]
    [XmlInclude(typeof(CrTestPlanBridelixUISTemplate))]
    [XmlInclude(typeof(CrTestPlanVDOUIS))]
    [XmlInclude(typeof(CrTestPlanValderiaDLN))]
    [XmlInclude(typeof(CrTestPlanValderiaDLWR))]
    [XmlInclude(typeof(CrTestPlaniArt))]
    [XmlInclude(typeof(PrTestplanPetrol6bar))]
    // [XmlInclude(typeof(PrTestplanPetrol))] (its class is out of the build: README)
    // [XmlInclude(typeof(PrTestplanPetrolVDO))] (its class is out of the build: README)
    // [XmlInclude(typeof(PrTestplanPetrolBoschPiezo))] (its class is out of the build: README)
    public abstract class CrTestPlan : FactoryDatabaseMember, ICrTestPlan, System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));

        public virtual bool StepSkippingEnabled { get; set; }

        public int ValveSpringType { get; set; }

        /// <summary>The plan's document, when one comes with it.</summary>
        public string Document { get; set; }
        public uint DataRecordID { get; set; }
        public string TestPlansTableName { get; set; }

        public TestPlanType TestPlanType { get; set; }
        public List<CrTestPlanStep> Steps { get; set; }
        public string Name { get; set; }
        public uint Id { get; set; }
        public string TestplanFilename { get; set; }
        public string TestPlanManufacturer { get; set; }
        public string InjectorInfo { get; set; }
        public string InjectorType { get; set; }

        [XmlIgnore]
        public CrInjector CrInjector { get; set; }

        public CrTestPlan Clone()
        {
            return (CrTestPlan)MemberwiseClone();
        }

        /// <summary>
        /// Reads the plan's steps and the pulse profile of each step that names a database row
        /// (an Id other than 0). A profile that is not in the database stops the load with an
        /// error naming it, and the plan keeps the steps it had, so a plan is never half loaded.
        /// </summary>
        public async Task LoadStepsAsync()
        {
            List<CrTestPlanStep> steps = await GetTestPlanSteps();
            foreach (CrTestPlanStep step in steps)
            {
                if (step.PulseProfile != null && step.PulseProfile.Id != 0)
                {
                    await step.PulseProfile.LoadAsync();
                }
            }
            Steps = steps;
        }

        /// <summary>
        /// Order is general steps, then offset initialisation, mux offset and active offset
        /// calculation; subclasses that override this should keep that sequence if they build on
        /// it.
        /// </summary>
        public virtual async Task<List<CrTestPlanStep>> GetTestPlanSteps()
        {
            var temp = new List<CrTestPlanStep>();
            temp.AddRange(TestplanRepository.GeneralSteps());
            temp.AddRange(TestplanRepository.GetChargeAmplifierOffsetInitialisationTestplanSteps());
            temp.AddRange(TestplanRepository.GetChargeAmplifierMuxOffsetTestplanSteps());
            temp.AddRange(TestplanRepository.ActiveChargeAmplifierOffsetCalculationSteps());
            return temp;
        }

        #region Serialization
        public void Serialize(Stream stream)
        {
            // The serializer is built for the abstract base so one call covers every included
            // subclass; the concrete type is written into the XML as xsi:type.
            var x = new System.Xml.Serialization.XmlSerializer(typeof(CrTestPlan));
            x.Serialize(stream, this);
        }

        public static CrTestPlan Deserialize(Stream stream)
        {
            var x = new System.Xml.Serialization.XmlSerializer(typeof(CrTestPlan));
            // Throws InvalidCastException-free only because every included type derives from
            // CrTestPlan; malformed XML throws InvalidOperationException.
            return (CrTestPlan)x.Deserialize(stream);
        }
        #endregion

        [XmlIgnore]
        protected string Testplan_ID_field { get; set; }
        [XmlIgnore]
        public TestPlanInfo TestplanInfo { get; set; }

        /// <summary>
        /// Handler for a step's correction change; sender must be a CrTestPlanStep and e a
        /// CorrectionArgs, otherwise the casts yield null and a NullReferenceException follows.
        /// </summary>
        protected virtual void UpdateCorrectionReference(object sender, EventArgs e)
        {
            var database = new FactoryCorrectionDatabase();

            // Values are concatenated into the SQL text, so TestPlansTableName and
            // Testplan_ID_field must be set before this runs.
            var statement = "UPDATE " + TestPlansTableName;
            statement = statement + " SET cor_correction_id=" + (e as CorrectionArgs).Correction_id;
            statement = statement + " WHERE testplan_id=" + Testplan_ID_field + " AND step_index=" + (sender as CrTestPlanStep).Step_index;
            database.ExecuteNonQuery(statement);
        }
        #region Ctor+Lifecycle
        protected CrTestPlan()
        {
        }
        #endregion

        public int Version { get; set; }
    }
}
