/*
 * Models a piezo petrol-injector pulse profile that adds a piezo voltage and charge and discharge
 * times to the base petrol profile. LoadPulseProfileData reads these values from the table named
 * by ProtPulseProfileType for the current GraphId. CloneAsUserProfile reloads them and then copies
 * them into a new CrPulseProfileUser. The constructor sets the type string that selects the table,
 * so it runs before any load.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Cascade.Model.Testplans;
using System.Xml.Serialization;

namespace Cascade.Model
{
    public class PrPulseProfilePetrolBoschPiezo : PrPulseProfilePetrol
    {
        private List<Testplans.Correction> _Corrections;
        private double _UPiezo;
        private int _TChargePiezo;
        private int _TDischargePiezo;

        /// <summary>
        /// Excluded from XML serialization.
        /// </summary>
        [XmlIgnore]
        public override List<Testplans.Correction> Corrections { get { return _Corrections; } set { _Corrections = value; } }

        public double UPiezo { get { return _UPiezo; } set { _UPiezo = value; } }
        public int TChargePiezo { get { return _TChargePiezo; } set { _TChargePiezo = value; } }
        public int TDischargePiezo { get { return _TDischargePiezo; } set { _TDischargePiezo = value; } }

        public override async Task LoadPulseProfileData()
        {
            PrPulseProfilePetrolBoschPiezo loaded = this;
            // With the constructor's type string this queries IdPrPulseProfileBOSCHPIEZO.
            DataTable loadedData = await loaded.FetchDataTable("SELECT * FROM IdPrPulseProfile" + ProtPulseProfileType + " WHERE GraphId = " + GraphId + ";");

            // If several rows match, the last one wins; with none, every property keeps its
            // current value.
            foreach (DataRow r in loadedData.Rows)
            {
                HasInverseInjectorCurrentSignal = Convert.ToBoolean(r["HasInverseInjectorCurrentSignal"]);
                UPiezo = Convert.ToDouble(r["UPiezo"]);
                TChargePiezo = Convert.ToInt32(r["tChargePiezo"]);
                TDischargePiezo = Convert.ToInt32(r["tDischargePiezo"]);
                PulseProfileType = CrPulseProfileType.BOSCHPIEZO;
            }
        }

        public PrPulseProfilePetrolBoschPiezo():base()
        {
            PulseProfileType = CrPulseProfileType.BOSCHPIEZO;
            ProtPulseProfileType = "BOSCHPIEZO";
        }

        public override async Task<CrPulseProfileUser>    CloneAsUserProfile()
        {
            // Reloading first means stored values overwrite any unsaved in-memory changes before
            // copying.
            await LoadPulseProfileData();

            CrPulseProfileUser userProfile = new CrPulseProfileUser();
            userProfile.UPiezo = UPiezo;
            userProfile.TChargePiezo = TChargePiezo;
            // Only these four values are copied; Corrections is not.
            userProfile.HasInverseInjectorCurrentSignal = HasInverseInjectorCurrentSignal;
            userProfile.TDischargePiezo = TDischargePiezo;

            return userProfile;
        }
        
    }
}
