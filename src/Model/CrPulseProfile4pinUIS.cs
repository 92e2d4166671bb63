/*
 * Holds the voltage, current and time settings of a four-pin UIS pulse profile and fills them from
 * one row of a database table. LoadPulseProfileData queries the table named by
 * PulseProfileDataSource for the row whose Id matches. It copies each column into the property of
 * the same name and marks the profile as coming from the database. CloneAsUserProfile reloads that
 * data first, then returns a user profile that carries only this profile's code and type.
 * XmlIgnore keeps these settings out of XML serialization.
 */
using Cascade.Model.Testplans;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Cascade.Model
{
    public class CrPulseProfile4pinUIS : CrPulseProfile, IBridelixPulseProfile, ICrPulseProfile4pinUIS
    {
        [XmlIgnore]
        public double UClose { get; set; }

        [XmlIgnore]
        public double UNorm { get; set; }

        [XmlIgnore]
        public double UBoost { get; set; }

        [XmlIgnore]
        public double IBoost { get; set; }

        [XmlIgnore]
        public double IBeginning { get; set; }

        [XmlIgnore]
        public double IHold { get; set; }

        [XmlIgnore]
        public int TBeginningMax { get; set; }

        [XmlIgnore]
        public int TMinHold { get; set; }

        [XmlIgnore]
        public double second_low_voltage { get; set; }

        [XmlIgnore]
        public double second_high_voltage { get; set; }

        [XmlIgnore]
        public double second_boost_current { get; set; }

        [XmlIgnore]
        public double second_first_current { get; set; }

        [XmlIgnore]
        public double second_hold_current { get; set; }

        [XmlIgnore]
        public int second_beginning_time { get; set; }

        public override async Task LoadPulseProfileData()
        {
            // With the constructor's default source and Id 7, this builds "SELECT * FROM File
            // WHERE Id = 7;".
            var table = await this.GetSQLSelectResult(string.Concat(new string[]
            {
                "SELECT * FROM ",
                this.PulseProfileDataSource,
                " WHERE Id = ",
                this.Id.ToString(),
                ";"
            }));
            // Each row overwrites the same properties, so with several rows the last one wins.
            // With no rows, nothing changes, including origin and type.
            foreach (DataRow row in table.Rows)
            {
                this.UNorm = Convert.ToDouble(row["UNorm"]);
                this.UBoost = Convert.ToDouble(row["UBoost"]);
                this.IBoost = Convert.ToDouble(row["IBoost"]);
                this.IBeginning = Convert.ToDouble(row["IBeginning"]);
                this.IHold = Convert.ToDouble(row["IHold"]);
                this.TBeginningMax = Convert.ToInt32(row["TBeginningMax"]);
                this.second_low_voltage = Convert.ToDouble(row["second_low_voltage"]);
                this.second_high_voltage = Convert.ToDouble(row["second_high_voltage"]);
                this.second_boost_current = Convert.ToDouble(row["second_boost_current"]);
                this.second_first_current = Convert.ToDouble(row["second_first_current"]);
                this.second_hold_current = Convert.ToDouble(row["second_hold_current"]);
                this.second_beginning_time = Convert.ToInt32(row["second_beginning_time"]);
                this.PulseProfileOrigin = "Database";
                // Id 4 selects the simple variant; any other Id sets the full four-pin type.
                this.PulseProfileType = (this.Id == 4) ? CrPulseProfileType.PULSE_TYPE_UIS_4PIN_SIMPLE : CrPulseProfileType.PULSE_TYPE_UIS_4PIN;
            }
        }
        public CrPulseProfile4pinUIS()
        {
            this.PulseProfileType = CrPulseProfileType.PULSE_TYPE_UIS_4PIN;
            // The table name for LoadPulseProfileData stays "File" unless this property is
            // reassigned.
            this.PulseProfileDataSource = "File";
        }

        public override async Task<CrPulseProfileUser> CloneAsUserProfile()
        {
            // Loading first means SourceProfileType reflects the row's Id check, not just the
            // constructor default.
            await this.LoadPulseProfileData();
            CrPulseProfileUserUIS cloneRes = new CrPulseProfileUserUIS();

            cloneRes.SourceProfileCode = this.Code;
            cloneRes.SourceProfileType = this.PulseProfileType;

            return cloneRes;
        }

        /// <summary>
        /// Used directly as the table name in the SELECT statement.
        /// </summary>
        public string PulseProfileDataSource { get; set; }
        public string PulseProfileOrigin { get; set; }
    }
}
