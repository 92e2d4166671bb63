/*
 * Loads one piezo injector pulse profile from the database by its Id and copies part of it into a
 * user profile. LoadPulseProfileData reads every row matching the Id. A row with a positive
 * low-pressure value fills an ISA class, and any other row fills the direct piezo voltage and
 * current. CloneAsUserProfile runs that load first, then copies the result into a new
 * CrPulseProfileUser.
 */
using Cascade.Model.DeviceCommunication;
using System;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model
{
    public class CrPulseProfileSiemensPiezo : CrPulseProfile
    {
        public const String PulseProfilesTableName = "siemens_injectors_piezo_profiles";
        // PiezoVoltage
        private double uPiezo;
        public double UPiezo { get => uPiezo; set => uPiezo = value; }

        // PiezoCurrent
        private double iPiezo;
        public double IPiezo { get => iPiezo; set => iPiezo = value; }

        // PiezoTimeCharge
        private int tChargePiezo;
        public int TChargePiezo { get => tChargePiezo; set => tChargePiezo = value; }

        /// <summary>
        /// Assigned only in the ISA-class branch of LoadPulseProfileData.
        /// </summary>
        public double PulseWithToVoltageRatio;

        /// <summary>
        /// The piezo activation time in microseconds a step drives the profile with.
        /// </summary>
        public double ActivationTime { get; set; }
        /// <summary>
        /// Created only when a loaded row has a positive low-pressure value; otherwise it keeps
        /// whatever it held before.
        /// </summary>
        public SiemensISAClass ISAClass;
        public VDOChargeDefinition ChargeDefinition;

        public override async Task LoadPulseProfileData()
        {
            // Selects rows whose TABLE_COLUMNS[3] column equals this profile's Id, written as a
            // quoted string.
            DataTable profilesTable = await this.GetSQLSelectResult(String.Format("SELECT * FROM {0} WHERE {1} = '{2}'", PulseProfilesTableName, SelectPulseProfilesStatement.TABLE_COLUMNS[3], this.Id));

            // Every row overwrites the same fields, so the last row wins. With no rows, all fields
            // keep their earlier values.
            foreach (DataRow pulseProfile in profilesTable.Rows)
            {
                this.Name = Convert.ToString(pulseProfile[SelectPulseProfilesStatement.TABLE_COLUMNS[1]]);
                this.PulseProfileType = (CrPulseProfileType)Convert.ToInt32(pulseProfile[SelectPulseProfilesStatement.TABLE_COLUMNS[2]]);
                int pLowPressure = Convert.ToInt32(pulseProfile[SelectPulseProfilesStatement.TABLE_COLUMNS[5]]);

                // For example, pLowPressure 0 skips this block and sets UPiezo and IPiezo, while 5
                // builds an ISA class instead.
                bool hasIsaClassCharge = pLowPressure > 0;
                if (hasIsaClassCharge)
                {
                    this.ISAClass = new SiemensISAClass();
                    // The ISA number comes from EmbeddedData rather than from the row.
                    this.ISAClass.IsaNumber = EmbeddedData.GetInt(1);
                    this.ISAClass.PLowPressure = pLowPressure;
                    this.ISAClass.PHighPressure = Convert.ToInt32(pulseProfile[SelectPulseProfilesStatement.TABLE_COLUMNS[7]]);
                    this.ISAClass.ULowPressure = Convert.ToInt32(pulseProfile[SelectPulseProfilesStatement.TABLE_COLUMNS[6]]);
                    this.ISAClass.UHighPressure = Convert.ToInt32(pulseProfile[SelectPulseProfilesStatement.TABLE_COLUMNS[8]]);
                    this.PulseWithToVoltageRatio = Convert.ToDouble(pulseProfile[SelectPulseProfilesStatement.TABLE_COLUMNS[13]]);
                    this.TChargePiezo = Convert.ToInt32(pulseProfile[SelectPulseProfilesStatement.TABLE_COLUMNS[12]]);

                    // Skips the UPiezo and IPiezo assignments, so they keep their prior values for
                    // ISA-class rows.
                    continue;
                }

                this.UPiezo = Convert.ToDouble(pulseProfile[SelectPulseProfilesStatement.TABLE_COLUMNS[10]]);
                this.TChargePiezo = Convert.ToInt32(pulseProfile[SelectPulseProfilesStatement.TABLE_COLUMNS[12]]);
                this.IPiezo = EmbeddedData.GetDouble(14);
            }
        }

        public override async Task<CrPulseProfileUser> CloneAsUserProfile()
        {
            CrPulseProfileUser crPulseProfileUser;
            try
            {
                // Reloading first makes the copy reflect the database. Only voltage, current, name
                // and type are copied; charge time and the ISA class are not.
                await this.LoadPulseProfileData();

                crPulseProfileUser = new CrPulseProfileUser();
                crPulseProfileUser.UPiezo = this.UPiezo;
                crPulseProfileUser.IPiezo = this.IPiezo;
                crPulseProfileUser.Name = this.Name;
                crPulseProfileUser.PulseProfileType = this.PulseProfileType;
            }
            catch (Exception e)
            {
                crPulseProfileUser = null;
                // Rethrowing keeps the stack trace, so callers get the exception rather than a
                // null result.
                throw;
            }
            return crPulseProfileUser;
        }
    }

    /// <summary>
    /// Declares no members of its own and uses everything inherited from BoschISAClass.
    /// </summary>
    public class SiemensISAClass : BoschISAClass
    {
        
    }
}
