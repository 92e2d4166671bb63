/*
 * Reads the calculated UIS pulse-profile values for one test plan from the database and can turn
 * them into an editable user profile. LoadPulseProfileData queries the calc table filtered by
 * IdTestPlan and fills the voltage, current and timing properties. CloneAsUserProfile calls it
 * first and then copies every property into a new CrPulseProfileUserUIS. IdTestPlan must therefore
 * be set before either method runs.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Cascade.Model
{
    /// <summary>
    /// Pulsprofil. Der UIS-Gen1-Pumpenlieferverlaufs.
    /// </summary>
    public class CrPulseProfileCatepillarUIS : CrPulseProfile, IBridelixPulseProfile
    {
        #region Properties

        /// <summary>
        /// The plan whose calculated pump delivery rows the profile reads.
        /// </summary>
        public int IdTestPlan { get; set; }


        /// <summary>
        /// Backing fields for the properties below; each holds its default of zero until it is
        /// loaded or set.
        /// </summary>
        private double _uClose;
        private double _uNorm;
        private double _uBoost;
        private double _iBoost;
        private double _iBeginning;
        private double _iHold;
        private int _tBeginningMax;
        private int _tMinHold;

        /// <summary>
        /// These properties are left out of XML serialization, so after deserializing they keep
        /// their defaults until LoadPulseProfileData or a setter fills them.
        /// </summary>
        [XmlIgnore]
        public double UClose
        {
            get { return _uClose; }
            set { _uClose = value; }
        }

        [XmlIgnore]
        public double UNorm
        {
            get { return _uNorm; }
            set { _uNorm = value; }
        }

        [XmlIgnore]
        public double UBoost
        {
            get { return _uBoost; }
            set { _uBoost = value; }
        }

        [XmlIgnore]
        public double IBoost
        {
            get { return _iBoost; }
            set { _iBoost = value; }
        }

        [XmlIgnore]
        public double IBeginning
        {
            get { return _iBeginning; }
            set { _iBeginning = value; }
        }

        [XmlIgnore]
        public double IHold
        {
            get { return _iHold; }
            set { _iHold = value; }
        }

        [XmlIgnore]
        public int TBeginningMax
        {
            get { return _tBeginningMax; }
            set { _tBeginningMax = value; }
        }

        [XmlIgnore]
        public int TMinHold
        {
            get { return _tMinHold; }
            set { _tMinHold = value; }
        }

        #endregion

        public override async Task LoadPulseProfileData()
        {
            string anfrage = " SELECT " + Id + " as id, t_beginning_y, t_beginning_x, t_drop_y, t_drop_x, t_beginning_max, t_hold_max " +
                "  FROM pulse_profile_gen1_catepillar_uis_calc where id_test_plan = " + IdTestPlan.ToString();
            DataTable result = await GetSQLSelectResult(anfrage);

            // Each row overwrites the same properties, so if there are several rows the last one
            // wins; if there are no rows, the earlier values are kept.
            foreach (DataRow row in result.Rows)
            {
                UClose = GetDoubleFromNull(row["t_beginning_y"]);
                UNorm = GetDoubleFromNull(row["t_beginning_x"]);
                UBoost = GetDoubleFromNull(row["t_drop_y"]);
                IBoost = GetDoubleFromNull(row["t_drop_x"]);
                IBeginning = GetDoubleFromNull(row["t_beginning_max"]);
                IHold = GetIntFromNull(row["t_hold_max"]);
            }
        }

        public CrPulseProfileCatepillarUIS()
        {
            // Sets the type tag so that code branching on PulseProfileType treats this object as a
            // simple UIS profile.
            PulseProfileType = CrPulseProfileType.PULSE_TYPE_SIMPLE_UIS;
        }

        public override async Task<CrPulseProfileUser> CloneAsUserProfile()
        {
            // Reloads first, so the properties that LoadPulseProfileData fills come from the
            // stored row for IdTestPlan rather than from in-memory edits.
            await LoadPulseProfileData();

            CrPulseProfileUserUIS pp = new CrPulseProfileUserUIS();
            pp.UClose = this.UClose;
            pp.UNorm = this.UNorm;
            pp.UBoost = this.UBoost;
            pp.IBoost = this.IBoost;
            pp.IBeginning = this.IBeginning;
            pp.IHold = this.IHold;
            pp.TBeginningMax = this.TBeginningMax;
            pp.TMinHold = this.TMinHold;

            return pp;
        }
    }
}
