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
            // ProfileNo is numeric and goes in unquoted.
            DataTable schemaTable = await Database.CalibrationDB.ExecuteQueryAsync("SELECT * FROM CrProfilePulses WHERE ProfileName = '" + Name?.Replace("'", "''") + "' AND ProfileNo = " + ProfileNo + ";");
            DataTable dataTable = schemaTable;
            // If several rows match, the last row's values win; with no rows, charge time, voltage
            // and type keep their earlier values.
            foreach (DataRow dataRow in dataTable.Rows)
            {
                this.TChargePiezo = Convert.ToInt32(dataRow["TCharge_us"]);
                this.UPiezo = Convert.ToDouble(dataRow["U_V"]);
                this.ProfileType = (CrPulseProfileType)Convert.ToInt32(dataRow["CrPulseProfileType"]);
                this.Name_LOC = "Piezo " + UPiezo + " V";
            }
        }

        public CrPulseProfileVDOUISPiezo()
        {
            this.Name = "VDO UIS Piezo";
            this.ProfileType = CrPulseProfileType.CrVDOUISPiezo;
        }

        public async override Task<CrPulseProfileUser> CloneAsUserProfile()
        {
            // Reloads from the database first, so the user copy carries the stored charge time and
            // voltage.
            await LoadPulseProfileData();
            CrPulseProfileUserUIS crProfileVDOUIS = new()
            {
                ProfileNo = ProfileNo,
                Type = ProfileType,
                TChargePiezo = TChargePiezo,
                UPiezo = UPiezo
            };
            return crProfileVDOUIS;
        }
    }

}
