/*
 * Holds the settings of a UIS-type user pulse profile, mostly as plain get/set properties, and
 * fills a subset of them from a database row. The constructor presets the profile type.
 * LoadPulseProfileData then reads the rows whose xml_id equals XmlId, so XmlId must be set before
 * the call. It overwrites the type, calibration factor, bank, phase currents, PCA values and name,
 * and leaves the voltage, BIP and second_* values untouched.
 */
using Cascade.Model.Coding;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;
using Cascade.Resources;
using Cascade.ViewModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Data.SQLite;
using System.Threading.Tasks;
using System.Windows;

namespace Cascade.Model
{
    public class CrPulseProfileUserUIS : CrPulseProfileUser, IBipSettings, IBridelixPulseProfile, ICrPulseProfile4pinUIS
    {
        public const string PulseProfilesTableName = "user_injectors_profiles";

        private double _uClose;

        public double UClose
        {
            get { return _uClose; }
            set
            {
                _uClose = value;
            }
        }

        private int _BIPFangWindow;

        public int BIPFangWindow
        {
            get { return _BIPFangWindow; }
            set
            {
                _BIPFangWindow = value;
            }
        }

        private int _BIPCalulcationWindow;

        public int BIPCalulcationWindow
        {
            get { return _BIPCalulcationWindow; }
            set
            {
                _BIPCalulcationWindow = value;
            }
        }

        private int _BIPVoltage;

        public int BIPVoltage
        {
            get { return _BIPVoltage; }
            set
            {
                _BIPVoltage = value;
            }
        }


        private double _second_low_voltage;
        public double second_low_voltage
        {
            get { return _second_low_voltage; }
            set
            {
                _second_low_voltage = value;
            }
        }

        private double _second_high_voltage;

        public double second_high_voltage
        {
            get { return _second_high_voltage; }
            set
            {
                _second_high_voltage = value;
            }
        }

        private double _second_boost_current;

        public double second_boost_current
        {
            get { return _second_boost_current; }
            set
            {
                _second_boost_current = value;
            }
        }

        private double _second_first_current;

        public double second_first_current
        {
            get { return _second_first_current; }
            set
            {
                _second_first_current = value;
            }
        }


        private double _second_hold_current;

        public double second_hold_current
        {
            get { return _second_hold_current; }
            set
            {
                _second_hold_current = value;
            }
        }

        private int _second_beginning_time;

        public int second_beginning_time
        {
            get { return _second_beginning_time; }
            set
            {
                _second_beginning_time = value;
            }
        }



        public override async Task LoadPulseProfileData()
        {
            // XmlId is an int, so it is formatted straight into the query text without quotes; for
            // example, XmlId 42 gives WHERE xml_id = 42.
            string sql = string.Format("SELECT * FROM user_uis_profiles WHERE xml_id = {0}", XmlId);
            DataTable resultTable = await GetSQLSelectResult(sql);
            // Each matching row overwrites the same properties, so with several rows the last one
            // wins. With no rows every property keeps its earlier value, including the type set by
            // the constructor.
            foreach (DataRow PulseProfileRow in resultTable.Rows)
            {
                //Global Attributes
                PulseProfileType = (CrPulseProfileType)Convert.ToInt16(PulseProfileRow["Type_id"]);

                //Calibration Factors
                CurrentCalibrationFactor = Convert.ToInt16(PulseProfileRow["Ical_index"]);
                // Convert.ToInt16 throws an OverflowException for values outside -32768..32767 and
                // cannot convert a database NULL. The short columns read here and above must
                // therefore hold small, non-null numbers.
                BankNumber = Convert.ToInt16(PulseProfileRow["BankNo"]);

                // Phase currents are read as 32-bit ints, so they accept larger values than the
                // short calibration, bank and PCA columns.
                Phase1Current = Convert.ToInt32(PulseProfileRow["Phase1_current"]);
                Phase2Current = Convert.ToInt32(PulseProfileRow["Phase2_current"]);
                Phase3Current = Convert.ToInt32(PulseProfileRow["Phase3_current"]);

                PCA_isc = Convert.ToInt16(PulseProfileRow["PCA_isc"]);
                PCA_v = Convert.ToInt16(PulseProfileRow["PCA_v"]);

                // The name is the only text column read; Convert.ToString does not throw on a NULL
                // here, unlike the numeric conversions.
                Name = Convert.ToString(PulseProfileRow["Name"]);
            }
        }
        public CrPulseProfileUserUIS()
        {
            // Default type for a new profile; LoadPulseProfileData replaces it with the stored
            // Type_id.
            PulseProfileType = CrPulseProfileType.PULSE_TYPE_SIMPLE_UIS;
        }

        public override async Task<CrPulseProfileUser> CloneAsUserProfile()
        {
            CrPulseProfileUserUIS cr = this;
            return cr;
        }


        public short BankNumber { get; set; }
        public short CurrentCalibrationFactor { get; set; }
        public short PCA_isc { get; set; }
        public short PCA_v { get; set; }
        public int Phase1Current { get; set; }
        public int Phase2Current { get; set; }
        public int Phase3Current { get; set; }
        /// <summary>
        /// Key that LoadPulseProfileData uses to select rows from user_uis_profiles; it must be
        /// assigned before loading.
        /// </summary>
        public int XmlId { get; set; }

        public string SourceProfileCode { get; set; }
        public CrPulseProfileType SourceProfileType { get; set; }
    }
}
