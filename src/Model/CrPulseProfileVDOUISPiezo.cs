/*
 * Reads one piezo pulse profile's charge time, voltage and type from the CrProfilePulses table,
 * matched by profile name and number. It can hand these values over as a user profile. The
 * constructor presets the name and type. CloneAsUserProfile reloads from the database before
 * copying, so the copy reflects stored rows.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Cascade.Model.Testplans;

namespace Cascade.Model
{
    public class CrPulseProfileVDOUISPiezo : CrPulseProfile, ICrPulseProfilePiezo, IPulseProfileSource
    {
        public int TChargePiezo { get; set; }

        public double UPiezo { get; set; }

        public override async Task LoadPulseProfileData()
        {
            // Single quotes in Name are doubled so the name stays inside its SQL string literal;
            // the profile number (Id) is numeric and goes in unquoted.
            DataTable schemaTable = await GetSQLSelectResult("SELECT * FROM CrProfilePulses WHERE ProfileName = '" + Name?.Replace("'", "''") + "' AND ProfileNo = " + Id + ";");
            DataTable dataTable = schemaTable;
            // If several rows match, each overwrites the last, so the final row wins; with no rows
            // the properties keep their earlier values.
            foreach (DataRow dataRow in dataTable.Rows)
            {
                this.TChargePiezo = Convert.ToInt32(dataRow["TCharge_us"]);
                this.UPiezo = Convert.ToDouble(dataRow["U_V"]);
                this.PulseProfileType = (CrPulseProfileType)Convert.ToInt32(dataRow["CrPulseProfileType"]);
                // For example, UPiezo 12.5 yields "Piezo 12.5 V".
                this.Description = "Piezo " + UPiezo + " V";
            }
        }

        public CrPulseProfileVDOUISPiezo()
        {
            this.Name = "VDO UIS Piezo";
            this.PulseProfileType = CrPulseProfileType.PULSE_TYPE_UIS_PIEZO;
        }

        public async override Task<CrPulseProfileUser> CloneAsUserProfile()
        {
            // Reloading first keeps the copy from carrying constructor defaults.
            await LoadPulseProfileData();
            CrPulseProfileUserUIS crProfileVDOUIS = new()
            {
                Id = Id,
                PulseProfileType = PulseProfileType,
                TChargePiezo = TChargePiezo,
                UPiezo = UPiezo
            };
            return crProfileVDOUIS;
        }
    }

}
