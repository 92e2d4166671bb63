/*
 * Loads a piezo-type pulse profile from a database table row keyed by Id, filling a charge
 * definition of pressure/value points and a voltage, and can copy its piezo settings into a new
 * user profile. CloneAsUserProfile reloads the data first, so the copy reflects the stored row.
 * The constructor fixes the profile type, which a loaded row then overwrites.
 */
using System;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model
{
    public class CrPulseProfileVDOChargePiezo : CrPulseProfile
    {
        public const string PulseProfilesTableName = "siemens_injectors_piezo_profiles";
        public SiemensISAClass ISAClass;
        public VDOChargeDefinition ChargeDefinition;

        public override async Task LoadPulseProfileData()
        {
            // Id is interpolated into the query text; every row of the result is applied in turn,
            // so with several matching rows the last one wins, and with none the properties keep
            // their prior values.
            string q = $@"SELECT * FROM {PulseProfilesTableName} WHERE {CrPulseProfile.PrimaryKeyColumnName} = {Id};";
            DataTable dt = await GetSQLSelectResult(q);
            foreach (DataRow row in dt.Rows)
            {
                Name = Convert.ToString(row[nameof(Name)]);
                PulseProfileType = (CrPulseProfileType)Convert.ToInt32(row[nameof(PulseProfileType)]);
                // PENERGY_1 acts as a gate: only a positive value builds the charge definition and
                // sets UPiezo; zero or negative leaves ChargeDefinition and UPiezo as they were,
                // for example null and 0 on a fresh object.
                int energyPressure = Convert.ToInt32(row["PENERGY_1"]);
                if (energyPressure > 0)
                {
                    // A new definition replaces any earlier one, so reloading does not append to
                    // existing lists. Each point pairs a P* column as Pressure with a T* column as
                    // Value.
                    ChargeDefinition = new VDOChargeDefinition();
                    ChargeDefinition.Energy.Add(new VDOPressurePoint
                    {
                        Pressure = Convert.ToInt32(row["PENERGY_1"]),
                        Value = Convert.ToInt32(row["TENERGY_1"])
                    });
                    ChargeDefinition.Energy.Add(new VDOPressurePoint
                    {
                        Pressure = Convert.ToInt32(row["PENERGY_2"]),
                        Value = Convert.ToInt32(row["TENERGY_2"])
                    });
                    ChargeDefinition.Charge.Add(new VDOPressurePoint
                    {
                        Pressure = Convert.ToInt32(row["PCHARGE_1"]),
                        Value = Convert.ToInt32(row["TCHARGE_1"])
                    });
                    ChargeDefinition.Charge.Add(new VDOPressurePoint
                    {
                        Pressure = Convert.ToInt32(row["PCHARGE_2"]),
                        Value = Convert.ToInt32(row["TCHARGE_2"])
                    });
                    ChargeDefinition.Discharge.Add(new VDOPressurePoint
                    {
                        Pressure = Convert.ToInt32(row["PCHARGE_1"]),
                        Value = Convert.ToInt32(row["TDISCHARGE_1"])
                    });
                    ChargeDefinition.Charge.Add(new VDOPressurePoint
                    {
                        Pressure = Convert.ToInt32(row["PCHARGE_2"]),
                        Value = Convert.ToInt32(row["TCHARGE_3"])
                    });
                    UPiezo = Convert.ToDouble(row["UPIEZO"]);
                }
            }
        }

        public double UPiezo
        {
            get => upiezo;
            set => upiezo = value;
        }

        public double IPiezo
        {
            get => ipiezo;
            set => ipiezo = value;
        }

        public int TChargePiezo
        {
            get => tchargepiezo;
            set => tchargepiezo = value;
        }

        public CrPulseProfileVDOChargePiezo()
        {
            PulseProfileType = CrPulseProfileType.PULSE_TYPE_VDO_PIEZO;
            return;
        }

        public override async Task<CrPulseProfileUser> CloneAsUserProfile()
        {
            // Because of this reload, the clone gets the stored type and UPiezo; IPiezo and
            // TChargePiezo are copied as currently held, since the load does not set them.
            await LoadPulseProfileData();
            CrPulseProfileUser result = new CrPulseProfileUser();
            result.UPiezo = UPiezo;
            result.IPiezo = IPiezo;
            result.TChargePiezo = TChargePiezo;
            result.PulseProfileType = PulseProfileType;
            return result;
        }

        private double upiezo;
        private double ipiezo;
        private int tchargepiezo;
    }

    /// <summary>
    /// One point of a charge curve: a pressure and its value, stored as doubles though loaded
    /// through int conversions.
    /// </summary>
    public class VDOPressurePoint
    {
        public double Pressure;
        public double Value;
    }
}
