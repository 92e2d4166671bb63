/*
 * Loads one user pulse profile from the database and exposes its voltages, currents and start time
 * as plain properties. LoadPulseProfileData selects the rows whose primary key equals Id and
 * copies their columns into the properties. The constructor presets the petrol profile type, so an
 * unloaded object still reports that type. CloneAsUserProfile returns the object itself.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Cascade.Model.DeviceCommunication;

namespace Cascade.Model
{
    public class PrPulseProfileUser : CrPulseProfileUser
    {
        /// <summary>
        /// new hides the base constant, so queries written in this class read user_pulse_profiles.
        /// Code in the base class that uses its own constant still gets the base value, because
        /// constants are bound when compiled.
        /// </summary>
        public new const string PulseProfilesTableName = "user_pulse_profiles";
        public const string NamePropertyName = "name";
        /// <summary>
        /// Id must be set before this runs. Each returned row overwrites the last, so with several
        /// rows the final one wins. With none, every property keeps its current value.
        /// </summary>
        public override async Task LoadPulseProfileData()
        {
            var model = await GetSQLSelectResult($@"SELECT * FROM {PulseProfilesTableName} WHERE {PrimaryKeyColumnName}=" + Id);
            foreach (DataRow row in model.Rows)
            {
                // The stored integer is cast to the enum without a range check, so a number
                // outside the enum's members gives an unnamed value.
                PulseProfileType = (CrPulseProfileType)Convert.ToInt32(row["pulse_profile_type"]);
                Name = Convert.ToString(row[NamePropertyName]);
                UClose = Convert.ToDouble(row[DatabaseNaming.CR_U_CLOSE]);
                second_low_voltage = Convert.ToDouble(row["second_low_voltage"]);
                second_high_voltage = Convert.ToDouble(row["second_high_voltage"]);
                // Both currents are read as integers and then widened into double properties.
                second_boost_current = Convert.ToInt32(row["second_boost_current"]);
                second_first_current = Convert.ToInt32(row["second_first_current"]);
                second_hold_current = Convert.ToDouble(row["second_hold_current"]);
                second_beginning_time = Convert.ToInt32(row["second_beginning_time"]);
            }
        }

        public PrPulseProfileUser()
        {
            // This is the default until LoadPulseProfileData replaces it with the stored type.
            PulseProfileType = CrPulseProfileType.PULSE_TYPE_PETROL;
        }

        public override async Task<CrPulseProfileUser> CloneAsUserProfile()
        {
            // This returns the same instance, not a copy, so changes made through the result also
            // change this profile.
            return this;
        }
        /// <summary>
        /// These properties only store and return their backing fields, without range checks. They
        /// stay zero until loaded or set.
        /// </summary>
        private double _UClose = 0;
        public double UClose
        {
            get
            {
                return _UClose;
            }
            set
            {
                _UClose = value;
            }
        }
        private double _second_low_voltage = 0;
        public double second_low_voltage
        {
            get
            {
                return _second_low_voltage;
            }
            set
            {
                _second_low_voltage = value;
            }
        }
        private double _second_high_voltage = 0;
        public double second_high_voltage
        {
            get
            {
                return _second_high_voltage;
            }
            set
            {
                _second_high_voltage = value;
            }
        }
        private double _second_boost_current = 0;
        public double second_boost_current
        {
            get
            {
                return _second_boost_current;
            }
            set
            {
                _second_boost_current = value;
            }
        }
        private double _second_first_current = 0;
        public double second_first_current
        {
            get
            {
                return _second_first_current;
            }
            set
            {
                _second_first_current = value;
            }
        }
        private double _second_hold_current = 0;
        public double second_hold_current
        {
            get
            {
                return _second_hold_current;
            }
            set
            {
                _second_hold_current = value;
            }
        }
        private int _second_beginning_time = 0;
        public int second_beginning_time
        {
            get
            {
                return _second_beginning_time;
            }
            set
            {
                _second_beginning_time = value;
            }
        }
    }
}
