/*
 * Represents an IART pulse profile: first-pulse and second-pulse drive values that are kept out of
 * XML, plus eight settings that are read from SQLite. LoadPulseProfileData selects this profile's
 * row from the table named by FileType. If that table has no matching row, it reads the
 * PulseProfiles table instead, then copies eight columns into the auto-properties at the end of
 * the class. CloneAsUserProfile awaits that load and builds a CrPulseProfileUser from UNorm,
 * IHold, TMinHold, FileType and Id. Those three drive values are not among the loaded columns, so
 * the clone carries whatever they held before the call.
 */
namespace Cascade.Model
{
    using Cascade.Model.Coding;
    using Cascade.Model.Testplans;
    using Cascade.Resources;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SQLite;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Xml.Serialization;

    public class CrPulseProfileiArtSolenoid : CrPulseProfile
    {
        private List<Correction> _corrections;
        private double _uNorm;
        private double _uBoost;
        private double _iBoost;
        private double _iBeginning;
        private double _iHold;
        private int _tBeginningMax;
        private int _tMinHold;
        private double _secondUNorm;
        private double _secondUBoost;
        private double _secondIBoost;
        private double _secondIBeginning;
        private int _secondPulseWidth;
        private double _secondIHold;
        private int _secondTBeginningMax;
        private int _secondTMinHold;

        public CrPulseProfileiArtSolenoid()
        {
            // Every new instance gets the IART type tag, and nothing else in this class changes
            // it.
            this.PulseProfileType = CrPulseProfileType.PULSE_TYPE_IART;
        }

        /// <summary>
        /// XmlIgnore keeps this and every backing-field property below out of XmlSerializer output,
        /// so these values do not survive an XML round trip.
        /// </summary>
        [XmlIgnore]
        public override List<Correction> Corrections
        {
            get
            {
                return this._corrections;
            }
            set
            {
                this._corrections = value;
            }
        }

        [XmlIgnore]
        public double UNorm
        {
            get
            {
                return this._uNorm;
            }
            set
            {
                this._uNorm = value;
            }
        }

        [XmlIgnore]
        public double UBoost
        {
            get
            {
                return this._uBoost;
            }
            set
            {
                this._uBoost = value;
            }
        }

        [XmlIgnore]
        public double IBoost
        {
            get
            {
                return this._iBoost;
            }
            set
            {
                this._iBoost = value;
            }
        }

        [XmlIgnore]
        public double IBeginning
        {
            get
            {
                return this._iBeginning;
            }
            set
            {
                this._iBeginning = value;
            }
        }

        [XmlIgnore]
        public double IHold
        {
            get
            {
                return this._iHold;
            }
            set
            {
                this._iHold = value;
            }
        }

        [XmlIgnore]
        public int TBeginningMax
        {
            get
            {
                return this._tBeginningMax;
            }
            set
            {
                this._tBeginningMax = value;
            }
        }

        [XmlIgnore]
        public int TMinHold
        {
            get
            {
                return this._tMinHold;
            }
            set
            {
                this._tMinHold = value;
            }
        }

        /// <summary>
        /// The Second* properties repeat the first-pulse set for a second pulse. SecondPulseWidth
        /// is the one value here with no first-pulse counterpart in this class.
        /// </summary>
        [XmlIgnore]
        public double SecondUNorm
        {
            get
            {
                return this._secondUNorm;
            }
            set
            {
                this._secondUNorm = value;
            }
        }

        [XmlIgnore]
        public double SecondUBoost
        {
            get
            {
                return this._secondUBoost;
            }
            set
            {
                this._secondUBoost = value;
            }
        }

        [XmlIgnore]
        public double SecondIBoost
        {
            get
            {
                return this._secondIBoost;
            }
            set
            {
                this._secondIBoost = value;
            }
        }

        [XmlIgnore]
        public double SecondIBeginning
        {
            get
            {
                return this._secondIBeginning;
            }
            set
            {
                this._secondIBeginning = value;
            }
        }

        [XmlIgnore]
        public int SecondPulseWidth
        {
            get
            {
                return this._secondPulseWidth;
            }
            set
            {
                this._secondPulseWidth = value;
            }
        }

        [XmlIgnore]
        public double SecondIHold
        {
            get
            {
                return this._secondIHold;
            }
            set
            {
                this._secondIHold = value;
            }
        }

        [XmlIgnore]
        public int SecondTBeginningMax
        {
            get
            {
                return this._secondTBeginningMax;
            }
            set
            {
                this._secondTBeginningMax = value;
            }
        }

        [XmlIgnore]
        public int SecondTMinHold
        {
            get
            {
                return this._secondTMinHold;
            }
            set
            {
                this._secondTMinHold = value;
            }
        }

        public override async Task LoadPulseProfileData()
        {
            // FileType is spliced in as the table name and Id as the key, so FileType must name an
            // existing table that has an IID column. LIMIT 1 caps the result at one row.
            DataTable table = await GetSQLSelectResult(string.Concat(new string[] { "SELECT * FROM ", base.FileType, " WHERE IID = ", this.Id.ToString(), " LIMIT 1;" }));
            // An empty result here means this profile has no row in its own table, so the shared
            // PulseProfiles table is tried with the same Id.
            if (table.Rows.Count < 1)
            {
                table = await GetSQLSelectResult("SELECT * FROM PulseProfiles WHERE IID = " + this.Id.ToString() + " LIMIT 1;");
            }
            // LIMIT 1 means this loop runs once or not at all. If both queries return no rows,
            // every property keeps its earlier value and no error is raised.
            foreach (DataRow row in table.Rows)
            {
                // Whichever table supplied the row must have all eight of these columns. A missing
                // column makes the DataRow indexer throw ArgumentException partway through,
                // leaving the earlier properties already updated. Each value goes through
                // GetDoubleFromNull or GetIntFromNull to match the property's type.
                this.SpecialInjectAddControlVariate = GetDoubleFromNull(row["SpecialInjectAddControlVariate"]);
                this.SpecialInjectAddValue = GetDoubleFromNull(row["SpecialInjectAddValue"]);
                this.SpecialInjectMaxTBeginning = GetIntFromNull(row["SpecialInjectMaxTBeginning"]);
                this.TestResultProcessingStrategy = GetIntFromNull(row["TestResultProcessingStrategy"]);
                this.TSoeAbs = GetIntFromNull(row["TSoeAbs"]);
                this.SecondPulseProfileID = GetIntFromNull(row["SecondPulseProfileID"]);
                this.IMinValidity = GetIntFromNull(row["IMinValidity"]);
                this.OffsetST = GetIntFromNull(row["OffsetST"]);
            }
        }

        public override async Task<CrPulseProfileUser> CloneAsUserProfile()
        {
            CrPulseProfileUser profileUser;
            // The load runs before any field is copied, so each clone triggers its own database
            // query. The copied fields are not among those the load writes.
            await this.LoadPulseProfileData();
            profileUser = new CrPulseProfileUser();
            profileUser.UNorm = this.UNorm;
            profileUser.IHold = this.IHold;
            profileUser.TMinHold = this.TMinHold;
            profileUser.FileType = this.FileType;
            // Id and FileType are copied, so a later LoadPulseProfileData on the clone would
            // target the same table and row.
            profileUser.Id = this.Id;
            return profileUser;
        }

        /// <summary>
        /// Unlike the properties above, these auto-properties have no XmlIgnore, so they do
        /// serialize. In this class, only LoadPulseProfileData sets them from the database.
        /// </summary>
        public int IMinValidity { get; set; }
        public int OffsetST { get; set; }
        public int SecondPulseProfileID { get; set; }
        public double SpecialInjectAddControlVariate { get; set; }
        public double SpecialInjectAddValue { get; set; }
        public int SpecialInjectMaxTBeginning { get; set; }
        public int TestResultProcessingStrategy { get; set; }
        public int TSoeAbs { get; set; }
    }
}
