/*
 * Defines a pulse profile that holds boost and hold voltages, currents and time limits, filled
 * from a database row chosen by the profile's Name and Id. LoadPulseProfileData reads these
 * values, and CloneAsUserProfile calls it before copying the shared base-class fields into a new
 * CrPulseProfileUser.
 */
namespace Cascade.Model {
    using Cascade.Model.Testplans;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Data;
    using System.Runtime.Versioning;
    using System.Security;
    using System.Security.Permissions;
    using System.Threading.Tasks;
    using System.Xml.Serialization;

    public class CrPulseProfileBoschNewSolenoid : CrPulseProfile
    {
        /// <summary>
        /// Backs Corrections; because of XmlIgnore it is kept out of XML serialization, like the
        /// electrical values below.
        /// </summary>
        private List<Correction> corrections;

        private double uNorm;

        private double uBoost;

        private double iBoost;

        private double iBeginning;

        private double iHold;

        private int tBeginningMax;

        private int tMinHold;

        [XmlIgnore]
        public override List<Correction> Corrections
        {
            get => corrections;
            set => corrections = value;
        }

        [XmlIgnore]
        public double UNorm
        {
            get => uNorm;
            set => uNorm = value;
        }

        [XmlIgnore]
        public double UBoost
        {
            get => uBoost;
            set => uBoost = value;
        }

        [XmlIgnore]
        public double IBoost
        {
            get => iBoost;
            set => iBoost = value;
        }

        [XmlIgnore]
        public double IBeginning
        {
            get => iBeginning;
            set => iBeginning = value;
        }

        [XmlIgnore]
        public double IHold
        {
            get => iHold;
            set => iHold = value;
        }

        [XmlIgnore]
        public int TBeginningMax
        {
            get => tBeginningMax;
            set => tBeginningMax = value;
        }

        [XmlIgnore]
        public int TMinHold
        {
            get => tMinHold;
            set => tMinHold = value;
        }

        public override async Task LoadPulseProfileData()
        {
            // The query text is built by joining string-table fragments with Name and Id, so both
            // must be set before this runs.
            DataTable byId = await GetSQLSelectResult(StringTable.Get(43401) + Name + StringTable.Get(43491) + Id.ToString() + StringTable.Get(43476));
            // Each row overwrites the same properties, so the last row's values remain; with no
            // rows, every property keeps its previous value.
            foreach (DataRow row in byId.Rows)
            {
                UBoost = Convert.ToDouble(row[StringTable.Get(43471)]);
                // The stored integer is cast straight to the enum, so a number with no matching
                // member still becomes a CrPulseProfileType value.
                PulseProfileType = (CrPulseProfileType)Convert.ToInt32(row[StringTable.Get(43294)]);
                IBoost = Convert.ToDouble(row[StringTable.Get(53393)]);
                UNorm = Convert.ToDouble(row[StringTable.Get(54816)]);
                IBeginning = Convert.ToDouble(row[StringTable.Get(55294)]);
                TBeginningMax = Convert.ToInt32(row[StringTable.Get(55271)]);
                IHold = Convert.ToDouble(row[StringTable.Get(55255)]);
                IsActive = Convert.ToBoolean(row[StringTable.Get(55237)]);
            }
        }

        public CrPulseProfileBoschNewSolenoid()
        {
            PulseProfileType = CrPulseProfileType.PULSE_TYPE_BOSCH;
            // Name is part of the load query, so this default decides which stored data
            // LoadPulseProfileData finds.
            Name = StringTable.Get(43127);
        }

        public override async Task<CrPulseProfileUser> CloneAsUserProfile()
        {
            // Reloading first makes IsActive and the type match the database before the copy.
            await LoadPulseProfileData();
            CrPulseProfileUser userProfile = new CrPulseProfileUser();
            userProfile.Time = Time;
            userProfile.Code = Code;
            userProfile.Curve = Curve;
            // This assigns the reference, so the clone and this profile share one Corrections
            // list.
            userProfile.Corrections = Corrections;
            userProfile.TestPlanId = TestPlanId;
            userProfile.Description = Description;
            userProfile.IsActive = IsActive;
            return userProfile;
        }
    }
}
