using System;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model
{
    [Serializable]
    public class CrPulseProfileValderiaPiezo : CrPulseProfile
    {
        public const string PulseProfilesTableName = "valderia_injectors_profiles_piezo";

        private double m_UPiezo;
        private int m_TChargePiezo;
        private int m_TDischargePiezo;

        public double UPiezo { get => m_UPiezo; set => m_UPiezo = value; }
        public int TChargePiezo { get => m_TChargePiezo; set => m_TChargePiezo = value; }
        public int TDischargePiezo { get => m_TDischargePiezo; set => m_TDischargePiezo = value; }
        public string CodingFilePath { get; set; }

        public override async Task LoadPulseProfileData()
        {
            // The query string is built by joining Id into it; Id is a number, so it holds no quote.
            DataTable mainDataTable = await GetSQLSelectResult("SELECT * FROM " + PulseProfilesTableName + " WHERE Id = '" + Id + "'");

            // With no matching row the fields keep their current values; with several rows the
            // last row read wins.
            foreach (DataRow profileData in mainDataTable.Rows)
            {
                CodingFilePath = Convert.ToString(profileData["CodingFilePath"]);
                UPiezo = Convert.ToDouble(profileData["UPiezo"]);
                TChargePiezo = Convert.ToInt32(profileData["TChargePiezo"]);
                TDischargePiezo = Convert.ToInt32(profileData["TDischargePiezo"]);
                // ProfileType is overwritten from the row, replacing the PULSE_TYPE_VALDERIA_PIEZO value set in
                // the constructor.
                PulseProfileType = (CrPulseProfileType)Convert.ToInt32(profileData["ProfileType"]);
            }
        }

        /// <summary>
        /// A plan step's second-pulse value names the piezo profile the pulse uses.
        /// </summary>
        public void ParseParam(int param) => Id = param;

        public CrPulseProfileValderiaPiezo() : base() { PulseProfileType = CrPulseProfileType.PULSE_TYPE_VALDERIA_PIEZO; }

        public override async Task<CrPulseProfileUser> CloneAsUserProfile()
        {
            // Reloads from the database first, so the copy reflects stored settings rather than
            // unsaved edits on this instance.
            await LoadPulseProfileData();

            CrPulseProfileUser profileUser = new CrPulseProfileUser();

            // TDischargePiezo is not copied to the user profile.
            profileUser.UPiezo = UPiezo;
            profileUser.TChargePiezo = TChargePiezo;
            profileUser.CodingFilePath = CodingFilePath;
            profileUser.PulseProfileType = PulseProfileType;

            return profileUser;
        }
    }
}
