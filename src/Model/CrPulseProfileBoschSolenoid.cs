/*
 * Models a Bosch solenoid pulse profile whose electrical settings are read from the
 * pulse_profile_data table by name and id. Name, Id, PulseStart and PulseEnd must be set before
 * LoadPulseProfileData runs, because the query and the derived description and close time depend
 * on them. CloneAsUserProfile loads the data first, then copies the values into a user profile.
 */
using Cascade.Model.Coding.Bosch;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;
using Cascade.Resources;
using System;
using System.Data;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Cascade.Model
{
    /// <summary>
    /// Inherits a solenoid pulse profile.
    /// </summary>
    public class CrPulseProfileBoschSolenoid : CrPulseProfile
    {
        public CrPulseProfileBoschSolenoid()
            :base()
        {
            this.PulseProfileType = CrPulseProfileType.PULSE_TYPE_BOSCH;
            this.Name = EngStrings.CrTestPlanImportBosch_Cr_4;
        }

        /// <summary>
        /// Loads the profile data to the PulseProfile object.
        /// </summary>
        public override async Task LoadPulseProfileData()
        {
            // Single quotes in the name are doubled so it stays one SQL literal; a null name is
            // queried as an empty name.
            DataTable pulseData = await this.GetSQLSelectResult("SELECT * FROM pulse_profile_data WHERE profile_name='" + (this.Name ?? string.Empty).Replace("'", "''") + "' AND profile_id=" + this.Id + ";");
            // Each row overwrites the same properties, so the last row wins; with no rows, the
            // properties keep their earlier values.
            foreach (DataRow row in pulseData.Rows)
            {
                this.UNorm = Convert.ToDouble(row["u_norm"]);
                this.UBoost = Convert.ToDouble(row["u_boost"]);
                this.IBoost = Convert.ToDouble(row["i_boost"]);
                this.IBeginning = Convert.ToDouble(row["i_beginning"]);
                this.IHold = Convert.ToDouble(row["i_hold"]);
                this.TBeginningMax = Convert.ToInt32(row["t_beginning_max"]);

                // Fall back to usable values where the stored data is missing
                if (this.IHold < EmbeddedData.GetDouble(17))
                {
                    this.IHold = this.IBeginning;
                }
                if (this.TBeginningMax < 1)
                {
                    this.TBeginningMax = EmbeddedData.GetInt(107);
                }

                Convert.ToInt32(row["t_min_hold"]);
                this.TMinHold = 0;

                int startSetId = Convert.ToInt32(row["start_set_id"]);
                this.Description = "Pulse " + this.PulseStart + " - " + this.PulseEnd;
                int endSetId = Convert.ToInt32(row["end_set_id"]);

                // With PulseStart 2 and PulseEnd 5, matching set ids give the factor times 3, and
                // different ids give the factor times 5.
                this.CloseTime = EmbeddedData.GetDouble(57) * (startSetId == endSetId ? this.PulseEnd - this.PulseStart : this.PulseEnd);
            }
        }

        public override async Task<CrPulseProfileUser> CloneAsUserProfile()
        {
            // Loading first makes the copy reflect the stored data; UClose, CloseTime and the
            // pulse bounds are not copied.
            await LoadPulseProfileData();
            return new CrPulseProfileUser
            {
                Name = Name, PulseProfileType = PulseProfileType, UNorm = UNorm, UBoost = UBoost, IBoost = IBoost,
                IBeginning = IBeginning, IHold = IHold, TBeginningMax = TBeginningMax, TMinHold = TMinHold
            };
        }

        /// <summary>
        /// The properties marked XmlIgnore are left out of XML serialization, while CloseTime,
        /// PulseEnd and PulseStart are kept.
        /// </summary>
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

        public double CloseTime { get; set; }
        public double PulseEnd { get; set; }
        public double PulseStart { get; set; }
    }
}
