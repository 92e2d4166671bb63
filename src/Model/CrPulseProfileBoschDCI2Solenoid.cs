using Cascade.Model.Testplans;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Cascade.Model
{
    /// <summary>
    /// Модель профиля импульсов управления для Bosch DCI 2.0 solenoid.
    /// </summary>
    public class CrPulseProfileBoschDCI2Solenoid : CrPulseProfile
    {
        #region
        /// <summary>
        /// Коррекция для последнего состояния формы.
        /// </summary>
        private List<Correction> _Corrections;
        /// <summary>
        /// Файл коррекции.
        /// </summary>
        [XmlIgnore]
        public override List<Correction> Corrections
        {
            // The list is returned and stored by reference, so callers share and can mutate the
            // same instance.
            get => _Corrections;
            set => _Corrections = value;
        }

        /// <summary>
        /// Напряжение нормального режима (В)
        /// </summary>
        private double _UNorm;
        /// <summary>
        /// Напряжение нормального режима (В)
        /// </summary>
        [XmlIgnore]
        public double UNorm { get => _UNorm; set => _UNorm = value; }

        /// <summary>
        /// Напряжение форсированного режима (В)
        /// </summary>
        private double _UBoost;
        /// <summary>
        /// Напряжение форсированного режима (В)
        /// </summary>
        [XmlIgnore]
        public double UBoost { get => _UBoost; set => _UBoost = value; }

        /// <summary>
        /// Ток форсированного режима (А)
        /// </summary>
        private double _IBoost;
        /// <summary>
        /// Ток форсированного режима (А)
        /// </summary>
        [XmlIgnore]
        public double IBoost { get => _IBoost; set => _IBoost = value; }

        /// <summary>
        /// Безопасный ток (А)
        /// </summary>
        private double _IBeginning;
        /// <summary>
        /// Безопасный ток (А)
        /// </summary>
        [XmlIgnore]
        public double IBeginning { get => _IBeginning; set => _IBeginning = value; }

        /// <summary>
        /// Ток удержания (А)
        /// </summary>
        private double _IHold;
        /// <summary>
        /// Ток удержания (А)
        /// </summary>
        [XmlIgnore]
        public double IHold { get => _IHold; set => _IHold = value; }

        /// <summary>
        /// Время активации 100% форсировки. Нижняя граница? (мкс)
        /// </summary>
        private int _TBeginningMax;
        /// <summary>
        /// Время активации 100% форсировки. Нижняя граница? (мкс)
        /// </summary>
        [XmlIgnore]
        public int TBeginningMax { get => _TBeginningMax; set => _TBeginningMax = value; }

        /// <summary>
        /// Минимальное время процесса удержания. Верхняя граница? (мкс)
        /// </summary>
        private int _TMinHold;
        /// <summary>
        /// Минимальное время процесса удержания. Верхняя граница? (мкс)
        /// </summary>
        [XmlIgnore]
        public int TMinHold { get => _TMinHold; set => _TMinHold = value; }
        #endregion

        #region Методы
        /// <summary>
        /// Загружает данные пользовательского профиля из БД и заполняет модель (как метод, а не свойство).
        /// </summary>
        /// <returns></returns>
        public override async Task LoadPulseProfileData()
        {
            // The table name is the profile's display name, quoted, and the ID is concatenated into
            // the SQL text rather than passed as a parameter. Renaming PulseProfileName therefore
            // changes which table is queried.
            DataTable dataTable = await GetSQLSelectResult("SELECT* FROM \"" + PulseProfileName + "\" WHERE " + DataBaseModel.Configuration.CrInjectorBoschDCI2SolenoidID + "=" + PulseProfileID + DataBaseModel.SortCrInjectorBoschDCI2Solenoid);
            // Each row overwrites the same fields, so if the query returns several rows the last
            // row in the sort order wins. If it returns no rows, the properties keep their
            // previous values without any error.
            foreach (DataRow row in dataTable.Rows)
            {
                //for GUID
                PulseProfileGUID = row[DataBaseModel.Configuration.CrInjectorBoschGDANameGUID].ToString();
                // The stored integer is cast straight to the enum, so a value with no matching
                // member is kept as is. A database NULL makes Convert.ToInt32 throw, because
                // DBNull cannot be converted.
                PulseProfileType = (CrPulseProfileType)Convert.ToInt32(row[DataBaseModel.Configuration.CrInjectorBoschGDATypeGUID]);
                //for ElectricalParameters
                UNorm = Convert.ToDouble(row[DataBaseModel.Configuration.CrInjectorBoschDCI2SolenoidFieldUNorm]);
                UBoost = Convert.ToDouble(row[DataBaseModel.Configuration.CrInjectorBoschDCI2SolenoidFieldUBoost]);
                IBoost = Convert.ToDouble(row[DataBaseModel.Configuration.CrInjectorBoschDCI2SolenoidFieldIBoost]);
                IBeginning = Convert.ToDouble(row[DataBaseModel.Configuration.CrInjectorBoschDCI2SolenoidFieldIBeginning]);
                IHold = Convert.ToDouble(row[DataBaseModel.Configuration.CrInjectorBoschDCI2SolenoidFieldIHold]);
            }
        }
        /// <summary>
        /// Создает копию объекта класса CrPulseProfileUser.
        /// В копию не добавляется PulseProfileID.
        /// В копию не добавляется PulseProfileName.
        /// В копию не добавляется PulseProfileGUID.
        /// </summary>    
        public override async Task<CrPulseProfileUser> CloneAsUserProfile()
        {
            // Reloads the electrical fields from the database before copying, so the clone gets
            // the stored values and any unsaved edits to UNorm..IHold on this instance are
            // overwritten. TBeginningMax and TMinHold are not reloaded and keep their in-memory
            // values.
            await LoadPulseProfileData();
            // PulseProfileID, PulseProfileName and PulseProfileGUID are not copied, so the user
            // profile starts unbound to any database record.
            CrPulseProfileUser clonePulseProfile = new()
            {
                //{DCI2 solenoid}
                UNorm = UNorm,
                UBoost = UBoost,
                IBoost = IBoost,
                IBeginning = IBeginning,
                IHold = IHold,
                TBeginningMax = TBeginningMax,
                TMinHold = TMinHold
            };
            return clonePulseProfile;
        }
        /// <summary>
        /// Конструктор.
        /// </summary>
        public CrPulseProfileBoschDCI2Solenoid()
        {
            // This name is also used as the table name in LoadPulseProfileData, so it must match
            // the table exactly, spaces and dots included.
            PulseProfileName = "Bosch DCI 2.0 solenoid";
            PulseProfileType = CrPulseProfileType.PULSE_TYPE_BOSCH;
        }
        #endregion

        public string PulseProfileGUID { get; set; }
        public string PulseProfileID { get; set; }
        public string PulseProfileName { get; set; }
    }
}
