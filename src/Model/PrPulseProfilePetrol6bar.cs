/*
 * Represents a 6-bar petrol pulse profile whose timing settings (open, close and pause times,
 * frequency, pulse count, cycles) are loaded from a database row chosen by the profile's Id.
 * CloneAsUserProfile awaits LoadPulseProfileData before copying identity, fuel, corrections and
 * curve into a new CrPulseProfileUser.
 */
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;
using Cascade.Resources;
using Cascade.View;
using Cascade.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;

namespace Cascade.Model
{
    public class PrPulseProfilePetrol6bar : PrPulseProfilePetrol
    {
        #region - Properties -

        private List<Correction> corrections;

        /// <summary>
        /// XmlIgnore keeps Corrections out of XML serialization, while the public timing properties
        /// below are serialized.
        /// </summary>
        [XmlIgnore]
        override public List<Correction> Corrections
        {
            get { return corrections; }

            set
            {
                corrections = value;
            }
        }

        public int OpenTime { get; set; }
        public double Frequency { get; set; }
        public int CloseTime { get; set; }
        public int PulseCount { get; set; }
        public int PauseTime { get; set; }
        public int Cycles { get; set; }
        #endregion

        #region - Constructor -
        public PrPulseProfilePetrol6bar()
            : base()
        {
            // Runs after the base constructor, so these values replace whatever the base set for
            // type and name.
            this.PulseProfileType = CrPulseProfileType.PULSE_TYPE_PETROL_6BAR;
            this.Name = "Petrol 6 bar";
        }
        #endregion

        /// <inheritdoc />
        public override async Task<CrPulseProfileUser> CloneAsUserProfile()
        {
            // Loading comes first so the copied fields reflect the stored row rather than earlier
            // in-memory values.
            await this.LoadPulseProfileData();

            CrPulseProfileUser prPulseProfile = new CrPulseProfileUser();
            prPulseProfile.Code = this.Code;
            prPulseProfile.PulseProfileType = this.PulseProfileType;
            prPulseProfile.WesDescription = this.WesDescription;
            prPulseProfile.AgentSpecifier = this.AgentSpecifier;
            prPulseProfile.Name = this.Name;
            prPulseProfile.Fuel = this.Fuel;
            // The clone gets the same List instance, so edits to either profile's corrections show
            // in both.
            prPulseProfile.Corrections = this.Corrections;
            prPulseProfile.Curve = this.Curve;

            return prPulseProfile;
        }

        /// <inheritdoc />
        public override async Task LoadPulseProfileData()
        {
            DataTable pulseProfileData;
            // The query text joins fixed string-table pieces around the table name and this
            // profile's Id.
            pulseProfileData = await this.GetSQLSelectResult(string.Concat(new string[]
            {
                StringTable.rnf(54934),
                this.PulseProfilesTableName,
                StringTable.rnf(56087),
                this.Id.ToString(),
                StringTable.rnf(56072)
            }));

            // Each row overwrites every property, so with several rows the last one wins; with no
            // rows, earlier values stay unchanged.
            foreach (DataRow dataRow in pulseProfileData.Rows)
            {
                this.OpenTime = Convert.ToInt32(dataRow[StringTable.rnf(56796)]);
                this.Frequency = Convert.ToDouble(dataRow[StringTable.rnf(56788)]);
                this.CloseTime = Convert.ToInt32(dataRow[StringTable.rnf(56796)]);
                this.Description = Convert.ToString(dataRow[StringTable.rnf(56776)]);
                this.PulseCount = Convert.ToInt32(dataRow[StringTable.rnf(56775)]);
                // The type is reset to 6 bar whatever the row holds.
                this.PulseProfileType = CrPulseProfileType.PULSE_TYPE_PETROL_6BAR;
                this.PauseTime = Convert.ToInt32(dataRow[StringTable.rnf(56639)]);
                this.Cycles = Convert.ToInt32(dataRow[StringTable.rnf(56607)]);
            }
        }
    }
}
