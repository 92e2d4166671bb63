/*
 * Represents one solenoid pulse profile stored in a database, and fills itself from that database
 * on demand. LoadPulseProfileData finds the profile's row by Id and copies its drive voltages,
 * currents, timings and five temperature and offset values into the properties. It then loads the
 * flow corrections linked to the profile through the usage map. IsTemperatureSet decides whether
 * that load runs at all, so a profile whose five values are already positive keeps its current
 * state. CloneAsUserProfile relies on that load to hand a filled copy of the shared values to a
 * CrPulseProfileUser.
 */
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;
using Cascade.ViewModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Xml.Serialization;

namespace Cascade.Model
{
    /// <summary>
    /// Valderia solenoid pulse profile: drive voltages, currents and timings, plus flow corrections
    /// that are read from FlowCorrectionValderiaRS.
    /// </summary>
    [Serializable]
    public class CrPulseProfileValderiaSolenoid : CrPulseProfile
    {
        private List<Correction> corrections;
        /// <summary>
        /// XmlSerializer skips this property, so corrections are neither written out nor read back
        /// with the profile. They come only from the database load in this class or from a caller
        /// using the setter.
        /// </summary>
        [XmlIgnore]
        public override List<Testplans.Correction> Corrections
        {
            get { return corrections; }
            set { corrections = value; }
        }

        /// <summary>
        /// Filled from the UNormal column rather than a column named UNorm; the other voltage,
        /// current and timing properties below are read from columns with their own names.
        /// </summary>
        private double uNorm;
        public double UNorm
        {
            get { return uNorm; }
            set { uNorm = value; }
        }

        private double uNegative;
        public double UNegative
        {
            get { return uNegative; }
            set { uNegative = value; }
        }

        private double uBoost;
        public double UBoost
        {
            get { return uBoost; }
            set { uBoost = value; }
        }

        private double iBoost;
        public double IBoost
        {
            get { return iBoost; }
            set { iBoost = value; }
        }

        private double iBeginning;
        public double IBeginning
        {
            get { return iBeginning; }
            set { iBeginning = value; }
        }

        private double iHold;
        public double IHold
        {
            get { return iHold; }
            set { iHold = value; }
        }

        /// <summary>
        /// The two timing values are read with Convert.ToInt32, unlike the voltages and currents,
        /// which are doubles.
        /// </summary>
        private int tBeginningMax;
        public int TBeginningMax
        {
            get { return tBeginningMax; }
            set { tBeginningMax = value; }
        }

        private int tMinHold;
        public int TMinHold
        {
            get { return tMinHold; }
            set { tMinHold = value; }
        }

        #region Methods

        /// <summary>
        /// Serves as the "already loaded" check for LoadPulseProfileData: it returns true only when
        /// all five values are strictly positive. A single zero or negative value, whether a
        /// default or a value stored in the database, makes the check fail, so the profile is read
        /// from the database again on every call.
        /// </summary>
        private bool IsTemperatureSet()
        {
            return HighPressureFuelPumpOffsetBase > 0
                && FuelFlowTemperatureCalculated > 0
                && FuelFlowTemperature > 0
                && DampingForceInverseBase > 0
                && EnergyOffsetQC > 0;
        }

        /// <summary>
        /// Loads this profile's values and corrections from the database, unless the five checked
        /// values are already present.
        /// </summary>
        public override async System.Threading.Tasks.Task LoadPulseProfileData()
        {
            if (IsTemperatureSet())
                return;

            // Fetches every profile row together with a per-row count of its usage map entries;
            // the matching row is then picked out in memory by Id.
            DataTable dataTable = await GetSQLSelectResult(String.Concat(
                 "SELECT ID,",
                    "Timestamp,",
                    "Archived,",
                    "FuelFlowTemperature,",
                    "FuelFlowTemperatureCalculated, ",
                    "HighPressureFuelPumpOffsetBase,",
                    "EnergyOffsetQC,",
                    "DampingForceInverseBase,",
                    "InjectionQuantityOffset,",
                    "BarrelFrictionForce,",
                    "ProtectionLimitDeviation,",
                    "ProtectionLimitMaxQuantity,",
                    "CorrectionUsed,",
                    "CorrectionType,",
                    "Description,",
                    "UNormal,",
                    "UNegative,",
                    "UBoost,",
                    "IBoost,",
                    "IBeginning,",
                    "IHold,",
                    "TBeginningMax,",
                    "TMinHold,",
                    "ShiftingValue,",
                         "( SELECT COUNT(ID)",
                        " FROM CrPulseProfileUsageMap",
                            " WHERE CrPulseProfileID = CrPulseProfileValderiaSolenoid.ID ) AS UsesCount",
                    " FROM CrPulseProfileValderiaSolenoid"));

                    foreach (DataRow dataRow in dataTable.Rows)
                    {
                        // Only a row whose ID equals Id is applied; if none matches, every
                        // property and Corrections keep their previous values. A DBNull cell in
                        // any column read here makes its Convert call throw.
                        if (Id == Convert.ToInt32(dataRow["ID"]))
                        {
                            IsDeactivated = Convert.ToBoolean(dataRow["Archived"]);
                            FuelFlowTemperature = Convert.ToDouble(dataRow["FuelFlowTemperature"]);
                            FuelFlowTemperatureCalculated = Convert.ToDouble(dataRow["FuelFlowTemperatureCalculated"]);
                            HighPressureFuelPumpOffsetBase = Convert.ToDouble(dataRow["HighPressureFuelPumpOffsetBase"]);
                            EnergyOffsetQC = Convert.ToDouble(dataRow["EnergyOffsetQC"]);
                            DampingForceInverseBase = Convert.ToDouble(dataRow["DampingForceInverseBase"]);
                            UNorm = Convert.ToDouble(dataRow["UNormal"]);
                            UNegative = Convert.ToDouble(dataRow["UNegative"]);
                            UBoost = Convert.ToDouble(dataRow["UBoost"]);
                            IBoost = Convert.ToDouble(dataRow["IBoost"]);
                            IBeginning = Convert.ToDouble(dataRow["IBeginning"]);
                            IHold = Convert.ToDouble(dataRow["IHold"]);
                            TBeginningMax = Convert.ToInt32(dataRow["TBeginningMax"]);
                            TMinHold = Convert.ToInt32(dataRow["TMinHold"]);

                            // A fresh list replaces any earlier one, so repeated loads do not pile
                            // up duplicate corrections.
                            Corrections = new List<Correction>();
                            // The second query follows FlowCorrectionValderiaRS to
                            // CrPulseProfileUsageMap and on to this profile. Because the WHERE
                            // tests the last joined table, correction rows whose chain does not
                            // reach this Id are dropped, so the left joins act like inner joins
                            // here. Each returned row becomes one correction, in the order the
                            // database returns them.
                            foreach (Testplans.AdjustmentFlowValderiaRS adjustmentFlowValderiaRS in GenerateCorrectionsFromDataTable(
                                await GetSQLSelectResult(
                                String.Concat(
                                    "SELECT FlowCorrectionValderiaRS.* " +
                                        "FROM FlowCorrectionValderiaRS " +
                                        "LEFT JOIN CrPulseProfileUsageMap ON CrPulseProfileUsageMap.ID = FlowCorrectionValderiaRS.CrPulseProfileUsageMapID " +
                                        "LEFT JOIN CrPulseProfileValderiaSolenoid ON CrPulseProfileValderiaSolenoid.ID = CrPulseProfileUsageMap.CrPulseProfileID " +
                                "WHERE CrPulseProfileValderiaSolenoid.ID = " + Id))))
                            {
                                // Each row is copied field by field into a CorrectionValderiaRS, in
                                // the same argument order on both sides.
                                Corrections.Add(new CorrectionValderiaRS(adjustmentFlowValderiaRS.MinFlow,
                                    adjustmentFlowValderiaRS.MaxFlow,
                                    adjustmentFlowValderiaRS.RSMinFlow,
                                    adjustmentFlowValderiaRS.RSMaxFlow,
                                    adjustmentFlowValderiaRS.MinPressure,
                                    adjustmentFlowValderiaRS.MaxPressure,
                                    adjustmentFlowValderiaRS.X0,
                                    adjustmentFlowValderiaRS.X1,
                                    adjustmentFlowValderiaRS.Y0,
                                    adjustmentFlowValderiaRS.Y1,
                                    adjustmentFlowValderiaRS.XOffset,
                                    adjustmentFlowValderiaRS.YOffset));
                            }
                            // Stops scanning once the profile is found, so any later row with the
                            // same ID is ignored.
                            break;
                        }
                    }

        }

        /// <summary>
        /// Sets a fixed description and the ValderiaSolenoid type. All other values stay at their
        /// defaults until LoadPulseProfileData fills them.
        /// </summary>
        /// <summary>
        /// One adjustment per row of FlowCorrectionValderiaRS, read by its column names.
        /// </summary>
        private static List<Testplans.AdjustmentFlowValderiaRS> GenerateCorrectionsFromDataTable(DataTable table)
        {
            // The list's element type is AdjustmentFlowValderiaRS, and CorrectionValderiaRS
            // objects must be assignable to it; the caller reads MinFlow through YOffset back from
            // each element. MinPressure and MaxPressure are converted to int and all other columns
            // to double. An empty table yields an empty list.
            List<Testplans.AdjustmentFlowValderiaRS> adjustments = new List<Testplans.AdjustmentFlowValderiaRS>();
            foreach (DataRow row in table.Rows)
            {
                adjustments.Add(new CorrectionValderiaRS(Convert.ToDouble(row["MinFlow"]), Convert.ToDouble(row["MaxFlow"]),
                    Convert.ToDouble(row["RSMinFlow"]), Convert.ToDouble(row["RSMaxFlow"]), Convert.ToInt32(row["MinPressure"]),
                    Convert.ToInt32(row["MaxPressure"]), Convert.ToDouble(row["X0"]), Convert.ToDouble(row["X1"]), Convert.ToDouble(row["Y0"]),
                    Convert.ToDouble(row["Y1"]), Convert.ToDouble(row["XOffset"]), Convert.ToDouble(row["YOffset"])));
            }
            return adjustments;
        }

        /// <summary>
        /// The two assignments run after the base constructor, so they replace whatever Description
        /// and PulseProfileType it may have set.
        /// </summary>
        public CrPulseProfileValderiaSolenoid() : base()
        {
            Description = "Valderia Solenoid";
            PulseProfileType = CrPulseProfileType.PULSE_TYPE_VALDERIA;
        }

        public async override System.Threading.Tasks.Task<CrPulseProfileUser> CloneAsUserProfile()
        {
            // Loading first makes sure the five temperature and offset values are filled before
            // they are copied; if they are already all positive, the load is skipped.
            await LoadPulseProfileData();

            // Only the five shared temperature and offset values, the type and the description are
            // copied; voltages, currents, timings and corrections stay on this profile. The copy
            // always gets PULSE_TYPE_VALDERIA from the constructor, and the load does not change
            // Description, so it carries whatever text this profile currently holds.
            CrPulseProfileUser crPulseProfileUser = new CrPulseProfileUser();
            crPulseProfileUser.FuelFlowTemperature = FuelFlowTemperature;
            crPulseProfileUser.FuelFlowTemperatureCalculated = FuelFlowTemperatureCalculated;
            crPulseProfileUser.HighPressureFuelPumpOffsetBase = HighPressureFuelPumpOffsetBase;
            crPulseProfileUser.EnergyOffsetQC = EnergyOffsetQC;
            crPulseProfileUser.DampingForceInverseBase = DampingForceInverseBase;
            crPulseProfileUser.PulseProfileType = PulseProfileType;
            crPulseProfileUser.Description = Description;

            return crPulseProfileUser;
        }

        #endregion
    }
}
