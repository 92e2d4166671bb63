/*
 * Reads the solenoid pulse settings for the current part number from a database table into
 * properties; CloneAsUserProfile reloads them first and then copies them, with the part and
 * version numbers, into a new user profile.
 */
using Cascade.Model.Coding;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;
using Cascade.ViewModel;
using System;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model
{
    public class CrPulseProfileBridelixSolenoid : CrPulseProfile
    {
        public double UNorm { get; set; }
        public double IBeginning { get; set; }
        public double IHold { get; set; }        
        public int TBeginningMax { get; set; }

        public CrPulseProfileBridelixSolenoid()
        {
            PulseProfileType = CrPulseProfileType.PULSE_TYPE_BRIDELIX;
        }

        public override async Task LoadPulseProfileData()
        {
            var dt = await GetSQLSelectResult($"SELECT * FROM CrPulseProfileSettingsBridelixSolenoid WHERE PartNo = {PartNumber}");

            // Each matching row overwrites the properties, so with several rows the last one wins,
            // and with no rows the previous values remain.
            foreach(DataRow dr in dt.Rows)
            {
                UNorm = Convert.ToInt32(dr["UNorm"]);
                IBeginning = Convert.ToDouble(dr["IBeginning"]);
                IHold = Convert.ToDouble(dr["IHold"]);
                TBeginningMax = Convert.ToInt32(dr["TBeginningMax"]);
            }
        }

        public override async Task<CrPulseProfileUser> CloneAsUserProfile()
        {
            // Reloading first makes the copy reflect the table's current values rather than
            // whatever these properties held before.
            await LoadPulseProfileData();

            var output = new CrPulseProfileUser();
            output.UNorm = UNorm;
            output.IBeginning = IBeginning;
            output.IHold = IHold;
            output.TBeginningMax = TBeginningMax;
            output.TOpen = 0;
            output.PartNumber = PartNumber;
            output.Versionnumber = Versionnumber;
            
            return output;
        }

    }
}
