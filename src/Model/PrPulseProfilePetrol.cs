/*
 * Holds a petrol pulse profile's voltage, current and timing values, read from a database table
 * chosen by characteristic and BIP window. The constructor sets the table name and profile type.
 * LoadPulseProfileData queries that table through the inherited GetSQLSelectResult and copies the
 * matched row's columns into the properties. CloneAsUserProfile reloads the data itself before
 * copying it into a new PrPulseProfileUser, so callers need not load first.
 */
using Cascade.Model.Coding;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Cascade.Model
{
    public class PrPulseProfilePetrol : CrPulseProfile
    {
        #region member variables

        private List<Testplans.Correction> corrections;
        private double uNorm;
        private double uBoost;
        private double iBoost;
        private double iBeginning;
        private double iHold;
        private int tBeginningMax;
        private int tMinHold;

        #endregion

        #region properties

        /// <summary>
        /// Kept out of XML like the value properties below, while Char_Profile and BIP_PROF have no
        /// XmlIgnore.
        /// </summary>
        [XmlIgnore()]
        public override List<Testplans.Correction> Corrections
        {
            get { return corrections; }
            set { corrections = value; }
        }

        /// <summary>
        /// The characteristic and the BIP window the profile row is found by.
        /// </summary>
        public string Char_Profile { get; set; }
        public int BIP_PROF { get; set; }

        [XmlIgnore()]
        public double UNorm
        {
            get { return uNorm; }
            set { uNorm = value; }
        }

        [XmlIgnore()]
        public double UBoost
        {
            get { return uBoost; }
            set { uBoost = value; }
        }

        [XmlIgnore()]
        public double IBoost
        {
            get { return iBoost; }
            set { iBoost = value; }
        }

        [XmlIgnore()]
        public double IBeginning
        {
            get { return iBeginning; }
            set { iBeginning = value; }
        }

        [XmlIgnore()]
        public double IHold
        {
            get { return iHold; }
            set { iHold = value; }
        }

        [XmlIgnore()]
        public int TBeginningMax
        {
            get { return tBeginningMax; }
            set { tBeginningMax = value; }
        }

        [XmlIgnore()]
        public int TMinHold
        {
            get { return tMinHold; }
            set { tMinHold = value; }
        }

        #endregion

        #region methods

        public override async Task LoadPulseProfileData()
        {
            // Char_Profile is placed into the WHERE clause exactly as written, with no quotes
            // added, so it must already form a valid SQL value; BIP_PROF is written as its integer
            // text.
            DataTable pulseProfilesTable = await GetSQLSelectResult("SELECT * FROM " + PulseProfilesTableName +
                string.Concat(new string[] { " WHERE CHAR_PPROF = ", Char_Profile, " AND BIP_PPROF = ", BIP_PROF.ToString(), "" }));

            // Each row overwrites the same properties, so with several matches the last row wins;
            // with no match, all properties keep their earlier values.
            foreach (DataRow pulseProfileRow in pulseProfilesTable.Rows)
            {
                BpCheck = Convert.ToString(pulseProfileRow["CFP_PPROF"]);
                UNorm = Convert.ToDouble(pulseProfileRow["UNORM_PPROF"]);
                UBoost = Convert.ToDouble(pulseProfileRow["UBOOST_PPROF"]);
                IBoost = Convert.ToDouble(pulseProfileRow["IBOOST_PPROF"]);
                IBeginning = Convert.ToDouble(pulseProfileRow["IBEGINN_PPROF"]);
                IHold = Convert.ToDouble(pulseProfileRow["IHOLD_PPROF"]);
                TBeginningMax = Convert.ToInt32(pulseProfileRow["TBEGINNMAX_PPROF"]);
                // Sets the same type the constructor already set.
                PulseProfileType = CrPulseProfileType.PULSE_TYPE_PETROL;
            }
        }

        public PrPulseProfilePetrol()
        {
            // LoadPulseProfileData reads this name to build its query.
            PulseProfilesTableName = "PulseProfilePetrol";
            PulseProfileType = CrPulseProfileType.PULSE_TYPE_PETROL;
        }

        public override async Task<CrPulseProfileUser> CloneAsUserProfile()
        {
            // Reloading first overwrites this instance's values with the current database row
            // before they are copied.
            await LoadPulseProfileData();

            // A separate object: later changes to either profile do not affect the other's copied
            // number and string values.
            PrPulseProfileUser userProfile = new PrPulseProfileUser();

            userProfile.PulseProfileType = this.PulseProfileType;

            userProfile.BpCheck = this.BpCheck;

            userProfile.UNorm = this.UNorm;
            userProfile.UBoost = this.UBoost;
            userProfile.IBoost = this.IBoost;
            userProfile.IBeginning = this.IBeginning;
            userProfile.IHold = this.IHold;
            userProfile.TBeginningMax = this.TBeginningMax;

            return userProfile;
        }

        #endregion
    }
}
