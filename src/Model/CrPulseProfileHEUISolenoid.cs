/*
 * Represents a HEUI solenoid pulse profile that holds voltage, current and timing parameters and
 * loads them from the database table for a given pulse id, version and minor version. The
 * constructor sets the solenoid flag and the HEUI type as defaults. LoadPulseProfileData
 * overwrites these fields from the matching row. CloneAsUserProfile reloads the fields first, then
 * copies them into a new user profile, so a clone reflects the stored row rather than any unsaved
 * edits.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Cascade.Model.Testplans;

namespace Cascade.Model
{
	public class CrPulseProfileHEUISolenoid : CrPulseProfile
    {
        private List<Correction> corrections;
        private double uNorm;
        private double uBoost;
        private double iBoost;
        private double iBeginning;
        private double iHold;
        private int tBeginningMax;
        private int tMinHold;

        /// <summary>
        /// XmlIgnore keeps this and the other parameter properties out of XML serialization, so
        /// they must be filled by LoadPulseProfileData rather than by deserializing.
        /// </summary>
        [XmlIgnore]
        public override List<Correction> Corrections
        {
            get
            {
                return this.corrections;
            }
            set
            {
                this.corrections = value;
            }
        }

        [XmlIgnore]
        public double UNorm
        {
            get
            {
                return this.uNorm;
            }
            set
            {
                this.uNorm = value;
            }
        }

        [XmlIgnore]
        public double UBoost
        {
            get
            {
                return this.uBoost;
            }
            set
            {
                this.uBoost = value;
            }
        }

        [XmlIgnore]
        public double IBoost
        {
            get
            {
                return this.iBoost;
            }
            set
            {
                this.iBoost = value;
            }
        }

        [XmlIgnore]
        public double IBeginning
        {
            get
            {
                return this.iBeginning;
            }
            set
            {
                this.iBeginning = value;
            }
        }

        [XmlIgnore]
        public double IHold
        {
            get
            {
                return this.iHold;
            }
            set
            {
                this.iHold = value;
            }
        }

        [XmlIgnore]
        public int TBeginningMax
        {
            get
            {
                return this.tBeginningMax;
            }
            set
            {
                this.tBeginningMax = value;
            }
        }

        [XmlIgnore]
        public int TMinHold
        {
            get
            {
                return this.tMinHold;
            }
            set
            {
                this.tMinHold = value;
            }
        }

        public override async Task LoadPulseProfileData()
        {
            // Single quotes in PulseId are doubled before being embedded in the literal, so "O'B"
            // becomes 'O''B'; a null PulseId is concatenated as empty. Version and MinorVersion
            // are numeric and are embedded unquoted.
            DataTable dataTable = await this.GetSQLSelectResult(string.Concat(new string[] { "select * from UserPlus.CrPulseProfileHEUISolenoid where PulseId = '", base.PulseId?.Replace("'", "''"), "' and Version = ", base.Version.ToString(), " and MinorVersion = ", base.MinorVersion.ToString() }));
            // With no matching row the fields keep their previous values. With several rows, each
            // overwrites the last, so the final row wins.
            foreach (object rowObject in dataTable.Rows)
            {
                DataRow row = (DataRow)rowObject;
                // The stored Type overrides the HEUI default set in the constructor. Convert
                // throws if a column holds DBNull or text that is not a number.
                this.PulseProfileType = (CrPulseProfileType)Convert.ToInt32(row["Type"]);
                this.IsDeactivated = Convert.ToBoolean(row["IsDeactivated"]);
                this.UNorm = Convert.ToDouble(row["UNorm"]);
                this.UBoost = Convert.ToDouble(row["UBoost"]);
                this.IBoost = Convert.ToDouble(row["IBoost"]);
                this.IBeginning = Convert.ToDouble(row["IBeginning"]);
                this.IHold = Convert.ToDouble(row["IHold"]);
                this.TBeginningMax = Convert.ToInt32(row["TBeginningMax"]);
                this.TMinHold = Convert.ToInt32(row["TMinHold"]);
            }
        }

        public CrPulseProfileHEUISolenoid()
        {
            base.IsSolenoidPulse = true;
            // This is only a default; loading replaces it with the row's Type.
            base.PulseProfileType = CrPulseProfileType.PULSE_TYPE_HEUI;
        }

        public override async Task<CrPulseProfileUser> CloneAsUserProfile()
        {
            CrPulseProfileUser profile = new CrPulseProfileUser();
            // Reloading here means any values set on this instance since the last load are
            // replaced before copying.
            await this.LoadPulseProfileData();
            profile.IsDeactivated = this.IsDeactivated;
            profile.PulseProfileType = this.PulseProfileType;
            profile.UBoost = this.UBoost;
            // The list reference is assigned, so the clone and this profile share the same
            // Corrections list.
            profile.Corrections = this.Corrections;
            profile.IBoost = this.IBoost;
            profile.IBeginning = this.IBeginning;
            profile.TBeginningMax = this.TBeginningMax;
            profile.IHold = this.IHold;
            profile.UNorm = this.UNorm;
            return profile;
        }
    }
}
