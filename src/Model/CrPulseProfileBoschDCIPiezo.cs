/*
 * Holds a piezo pulse profile whose ISA class table is read from a database. The constructor fixes
 * the profile type and name, and LoadPulseProfileData uses both to select matching ISA rows,
 * expands each row into seventeen classes in ISADefinitions and sets Pcv from it. ISADefinitions
 * is skipped by XML serialization, so only loading fills it.
 */
namespace Cascade.Model
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.OleDb;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Xml.Serialization;
    using Cascade.Model.Coding;
    using Cascade.Model.Coding.Bosch;
    using Cascade.Model.DeviceCommunication;
    using Cascade.Model.Testplans;

    public class CrPulseProfileBoschDCIPiezo : CrPulseProfileBoschPiezo
    {
        private int tChargePiezo;

        private double uPiezo;

        public int TChargePiezo
        {
            get
            {
                return this.tChargePiezo;
            }

            set
            {
                this.tChargePiezo = value;
            }
        }

        public double UPiezo
        {
            get
            {
                return this.uPiezo;
            }

            set
            {
                this.uPiezo = value;
            }
        }

        public BoschISAClass ISAClass;

        [XmlIgnore]
        public List<BoschISAClass> ISADefinitions;

        /// <summary>
        /// The name and type set here are what the ISA query matches on, so changing either changes
        /// which rows load.
        /// </summary>
        public CrPulseProfileBoschDCIPiezo()
        {
            this.PulseProfileType = CrPulseProfileType.PULSE_TYPE_BOSCH_PIEZO;
            this.Name = "Bosch DCI Piezo";
        }

        public override async System.Threading.Tasks.Task LoadPulseProfileData()
        {
            // The list is reset once per load rather than per row, so classes from several
            // matching rows accumulate and the logged minimum and maximum span all rows read so
            // far.
            this.ISADefinitions = new List<BoschISAClass>();
            DataTable table = await this.GetSQLSelectResult(
                "SELECT * FROM ISA WHERE NAME = '" + this.Name + "' AND TYPE = " + ((int)this.PulseProfileType).ToString());
            foreach (DataRow row in table.Rows)
            {
                // Index i picks its own voltage and group columns, e.g. i = 3 reads MIN_ULIS3,
                // MID_ULIS3, MAX_ULIS3 and UIS_GRUP3, while the three pressure columns are shared
                // by every class of the row.
                for (int i = 0; i < 17; i++)
                {
                    BoschISAClass isaClass = new BoschISAClass();
                    isaClass.IsaNumber = i;
                    isaClass.ULowPressure = Convert.ToDouble(row["MIN_ULIS" + i]);
                    isaClass.UMiddlePressure = Convert.ToDouble(row["MID_ULIS" + i]);
                    isaClass.UHighPressure = Convert.ToDouble(row["MAX_ULIS" + i]);
                    isaClass.PLowPressure = Convert.ToDouble(row["PMIN_PL1_0"]);
                    isaClass.PMiddlePressure = Convert.ToDouble(row["PMID_PL2_0"]);
                    isaClass.PHighPressure = Convert.ToDouble(row["PMAX_PL3_0"]);
                    isaClass.IsaCodeChar = Convert.ToChar(row["UIS_GRUP" + i]).ToString();
                    this.ISADefinitions.Add(isaClass);
                }

                // Only strictly positive high-pressure voltages count toward the minimum, so
                // unused classes stored as zero don't pull it down. If no class in the list is
                // above zero, the minimum is reported as zero.
                double min = this.ISADefinitions.FindAll(isa => isa.UHighPressure > 0).Select(isa => isa.UHighPressure).DefaultIfEmpty(0).Min();
                // Zeros count here, unlike the minimum; the list is never empty at this point
                // because seventeen classes were just added.
                double max = this.ISADefinitions.Max(isa => isa.UHighPressure);
                ErrorLogger.Log(
                    "Read Bosch ISA parameter\t Min Pressure: " + min.ToString() + " Max Pressure: " + max.ToString());
                // Each row overwrites Pcv, so the last matching row decides it.
                this.Pcv = GetDoubleFromNull(row["PCV"]);
            }
        }

        public double Pcv { get; set; }
    }
}
