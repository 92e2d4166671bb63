/*
 * Holds user-defined injector pulse settings and fills them from the user_injectors_profiles table
 * by profile id. LoadPulseProfileData queries rows through the base class's GetSQLSelectResult,
 * reads the profile type from each row, and then branches. The piezo charge type builds a charge
 * definition of pressure/value points plus the close time. Any other type fills the timing,
 * current and voltage fields instead. Properties a branch doesn't touch keep their previous
 * values, so Id must hold the profile id before loading.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Xml.Serialization;
using System.Threading.Tasks;

namespace Cascade.Model
{
    public class CrPulseProfileUser : CrPulseProfile
    {
        /// <summary>
        /// This is the table LoadPulseProfileData queries; its profile_id column is matched against
        /// Id.
        /// </summary>
        public const string PulseProfilesTableName = "user_injectors_profiles";

        public CrPulseProfileUser()
            : base()
        {
            // A new profile stays undefined until LoadPulseProfileData reads a profile_type
            // column.
            this.PulseProfileType = CrPulseProfileType.PULSE_TYPE_UNDEFINED;
        }

        public double UNorm { get; set; }
        public double UBoost { get; set; }

        public double UPiezo { get; set; }
        public double IPiezo { get; set; }
        public int TChargePiezo { get; set; }

        public double IBeginning { get; set; }
        public double IBoost { get; set; }
        public double IHold { get; set; }

        public int TBeginningMax { get; set; }
        public int TClose { get; set; }
        public int TOffset { get; set; }
        public int TOffset2 { get; set; }
        public int TArrivalMax { get; set; }
        public double Delay { get; set; }
        public double DeltaQ { get; set; }
        public bool Active { get; set; }
        public int TMinHold { get; set; }
        public string CodingFilePath { get; set; }

        /// <summary>
        /// It is excluded from XML serialization, so after deserializing it stays null. Only
        /// LoadPulseProfileData builds it, and only for the piezo charge type.
        /// </summary>
        [XmlIgnore]
        public VDOChargeDefinition ChargeDefinition { get; set; }

        public override async Task LoadPulseProfileData()
        {
            var result = await GetSQLSelectResult($"SELECT * FROM {PulseProfilesTableName} WHERE profile_id = {this.Id}");
            DataTable table = result;
            // Each row overwrites the same properties, so with several matching rows the last one
            // wins. With no rows, every property keeps its current value.
            foreach (DataRow row in table.Rows)
            {
                // The column is converted to double and then cast, which truncates any fractional
                // part. A number the enum doesn't declare still casts without error.
                this.PulseProfileType = (CrPulseProfileType)Convert.ToDouble(row["profile_type"]);

                if (this.PulseProfileType == CrPulseProfileType.PULSE_TYPE_UIS_PIEZO_CHARGE)
                {
                    // A new definition replaces any earlier one, so loading again doesn't add
                    // points to the old lists.
                    this.ChargeDefinition = new VDOChargeDefinition();

                    // Energy gets two points, built from the l_ pressure and quantity columns.
                    this.ChargeDefinition.Energy.Add(new VDOPressurePoint { Pressure = Convert.ToDouble(row["l_pressure_1"]), Value = Convert.ToDouble(row["l_quantity_1"]) });
                    this.ChargeDefinition.Energy.Add(new VDOPressurePoint { Pressure = Convert.ToDouble(row["l_pressure_2"]), Value = Convert.ToDouble(row["l_quantity_2"]) });

                    this.ChargeDefinition.Charge.Add(new VDOPressurePoint { Pressure = Convert.ToDouble(row["c_pressure_1"]), Value = Convert.ToDouble(row["c_quantity_1"]) });
                    this.ChargeDefinition.Charge.Add(new VDOPressurePoint { Pressure = Convert.ToDouble(row["c_pressure_2"]), Value = Convert.ToDouble(row["c_quantity_2"]) });

                    this.ChargeDefinition.Discharge.Add(new VDOPressurePoint { Pressure = Convert.ToDouble(row["c_pressure_1"]), Value = Convert.ToDouble(row["d_quantity_1"]) });

                    this.ChargeDefinition.Charge.Add(new VDOPressurePoint { Pressure = Convert.ToDouble(row["c_pressure_2"]), Value = Convert.ToDouble(row["c_quantity_3"]) });

                    this.TClose = Convert.ToInt32(row["t_close"]);
                }
                else
                {
                    // Delay, DeltaQ, the offsets, TArrivalMax, IHold, UNorm, Active and UBoost are
                    // set only in this branch; the piezo branch leaves them unchanged.
                    this.Delay = Convert.ToDouble(row["delay"]);
                    this.DeltaQ = Convert.ToDouble(row["delta_q_min"]);

                    this.TOffset = Convert.ToInt32(row["t_offset"]);
                    this.TOffset2 = Convert.ToInt32(row["t_offset_2"]);

                    this.TArrivalMax = Convert.ToInt32(row["t_arrival_max"]);

                    this.IHold = Convert.ToDouble(row["i_hold"]);
                    this.UNorm = Convert.ToDouble(row["u_norm"]);

                    // For a numeric column, zero gives false and any other value gives true.
                    this.Active = Convert.ToBoolean(row["active_type"]);

                    this.TClose = Convert.ToInt32(row["t_close"]);

                    this.UBoost = Convert.ToDouble(row["u_boost"]);
                }
            }
        }

        public override async Task<CrPulseProfileUser> CloneAsUserProfile()
        {
            return this;
        }

        /// <summary>
        /// LoadPulseProfileData never reads this from the table, so it keeps whatever a caller
        /// assigns.
        /// </summary>
        public int TOpen { get; set; }
    }
}
