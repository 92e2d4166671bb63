namespace Cascade.Model
{
    /// <summary>
    /// Members take implicit values from zero in declaration order, so inserting or reordering a
    /// member shifts the value of every member after it.
    /// </summary>
    public enum CrPulseProfileType
    {
        /// <summary>
        /// Неопределенный параметр
        /// </summary>
        PULSE_TYPE_UNDEFINED,
        /// <summary>
        /// Для всех соленоидных форсунок Бош (кроме ссылки Bosch UIS)
        /// </summary>
        PULSE_TYPE_BOSCH,
        /// <summary>
        /// В основном предназначен для всех типов форсунок Bosch piezo
        /// </summary>
        PULSE_TYPE_BOSCH_PIEZO,
        /// <summary>
        /// Для всех соленоидных форсунок Bridelix (обоих типов)
        /// </summary>
        PULSE_TYPE_BRIDELIX,
        /// <summary>
        /// Для объемных пьезоэлектрических форсунок Bridelix (DDIN8 и т. д.)
        /// </summary>
        PULSE_TYPE_BRIDELIX_PIEZO,
        /// <summary>
        /// Для всех типов инжекторов Valderia
        /// </summary>
        PULSE_TYPE_VALDERIA,
        /// <summary>
        /// Пока неопределен. Рекомендуется использовать другие пьезоэлектрические типы.
        /// </summary>
        PULSE_TYPE_VALDERIA_PIEZO,
        /// <summary>
        /// Для пьезо форсунок Siemens VDO
        /// </summary>
        PULSE_TYPE_VDO_PIEZO,
        /// <summary>
        /// Для пьезо форсунок Siemens VDO Euro5
        /// </summary>
        PULSE_TYPE_VDO_EURO5_PIEZO,
        /// <summary>
        /// Пока не используется
        /// </summary>
        PULSE_TYPE_FENBEREN,
        /// <summary>
        /// Профиль для форсунок с пьезо управлением током инжекторов
        /// </summary>
        PULSE_TYPE_CURRENT_PIEZO,
        /// <summary>
        /// профиль для теста форсунок CAT HEUI.
        /// </summary>
        PULSE_TYPE_HEUI,
        /// <summary>
        /// Параметр для форсунок Bosch с двойными соленоидами
        /// </summary>
        PULSE_TYPE_BOSCH_TWO_COIL,
        /// <summary>
        /// Параметр для форсунок Valderia с 3 Ом-ей омической частью.
        /// </summary>
        PULSE_TYPE_VALDERIA_3OHM,
        /// <summary>
        /// Параметр для новых соленоидных форсунок Bosch UIS
        /// </summary>
        PULSE_TYPE_BOSCH_UIS,
        /// <summary>
        /// Параметр для форсунок CAT HETI со слегка измененной быстрой разряжающейся частью питающего профиля.
        /// Должен быть введен в действие, когда дополнительный резистор 3 Ом добавлен к форсунке.
        /// </summary>
        PULSE_TYPE_HEUI_3OHM,
        /// <summary>
        /// Параметр для VDO 2498ХХ-3 типа форсунок (Euro6)
        /// </summary>
        PULSE_TYPE_VDO_EURO6_PIEZO,
        /// <summary>
        /// Параметр для форсунок со встроенным драйвером q-mat 
        /// </summary>
        PULSE_TYPE_SIMPLE_UIS,
        /// <summary>
        /// Параметр для форсунок IART
        /// </summary>
        PULSE_TYPE_IART,
        /// <summary>
        /// Параметр для форсунок типа УИС с пьезоэлектрическим типом управления
        /// </summary>
        PULSE_TYPE_UIS_PIEZO,
        /// <summary>
        /// Параметр для форсунок УИС типа использующих 4-контактные разъемы (и новое управление)
        /// </summary>
        PULSE_TYPE_UIS_4PIN,
        /// <summary>
        /// Параметр для пьезоинжекторов - тестирование бензина. 
        /// (не работает с Common Rail , только для коллектора , непосредственно топливного бака и т. д.)
        /// </summary>
        PULSE_TYPE_PETROL,
        /// <summary>
        /// То же самое, что PULSE_TYPE_PETROL, но уже для типов, позволяющих определиться самостоятельно
        /// </summary>
        PULSE_TYPE_PETROL_PIEZO,
        /// <summary>
        /// То же самое, что PULSE_TYPE_PETROL, только 6 бар.
        /// </summary>
        PULSE_TYPE_PETROL_6BAR,
        /// <summary>
        /// типы инжекторов с 2контактными разъемами, которые работают, как старые UIS и пьезо,
        /// </summary>
        PULSE_TYPE_UIS_4PIN_SIMPLE,
        /// <summary>
        /// Параметр для пьезоэлектрических инжекторов, которые используют как заряд конденсатора, так и потенциал питания для закрытия
        /// </summary>
        PULSE_TYPE_UIS_PIEZO_CHARGE
    }
    
    /// <summary>
    /// The two lists below are disjoint and together cover every member except
    /// PULSE_TYPE_UNDEFINED. A new member must go into exactly one of them, or a lookup in both
    /// will miss it.
    /// </summary>
    public class CrPulseProfileTypes
    {
        /// <summary>
        /// Membership in this list, not the member's name or summary, decides the piezo grouping.
        /// PULSE_TYPE_PETROL_6BAR is grouped here while PULSE_TYPE_PETROL is solenoid. Each
        /// instance allocates its own array. readonly stops the field being reassigned, but
        /// elements can still be overwritten.
        /// </summary>
        public readonly CrPulseProfileType[] PiezoProfiles = new CrPulseProfileType[]
        {
            CrPulseProfileType.PULSE_TYPE_BOSCH_PIEZO,
            CrPulseProfileType.PULSE_TYPE_BRIDELIX_PIEZO,
            CrPulseProfileType.PULSE_TYPE_VALDERIA_PIEZO,
            CrPulseProfileType.PULSE_TYPE_VDO_PIEZO,
            CrPulseProfileType.PULSE_TYPE_VDO_EURO5_PIEZO,
            CrPulseProfileType.PULSE_TYPE_FENBEREN,
            CrPulseProfileType.PULSE_TYPE_CURRENT_PIEZO,
            CrPulseProfileType.PULSE_TYPE_VDO_EURO6_PIEZO,
            CrPulseProfileType.PULSE_TYPE_UIS_PIEZO,
            CrPulseProfileType.PULSE_TYPE_UIS_4PIN,
            CrPulseProfileType.PULSE_TYPE_PETROL_PIEZO,
            CrPulseProfileType.PULSE_TYPE_PETROL_6BAR,
            CrPulseProfileType.PULSE_TYPE_UIS_4PIN_SIMPLE,
            CrPulseProfileType.PULSE_TYPE_UIS_PIEZO_CHARGE
        };

        /// <summary>
        /// Holds 11 members against 14 piezo ones; with PULSE_TYPE_UNDEFINED that accounts for all
        /// 26 enum members.
        /// </summary>
        public readonly CrPulseProfileType[] SolenoidProfiles = new CrPulseProfileType[]
        {
            CrPulseProfileType.PULSE_TYPE_BOSCH,
            CrPulseProfileType.PULSE_TYPE_BRIDELIX,
            CrPulseProfileType.PULSE_TYPE_VALDERIA,
            CrPulseProfileType.PULSE_TYPE_BOSCH_TWO_COIL,
            CrPulseProfileType.PULSE_TYPE_VALDERIA_3OHM,
            CrPulseProfileType.PULSE_TYPE_BOSCH_UIS,
            CrPulseProfileType.PULSE_TYPE_HEUI,
            CrPulseProfileType.PULSE_TYPE_HEUI_3OHM,
            CrPulseProfileType.PULSE_TYPE_SIMPLE_UIS,
            CrPulseProfileType.PULSE_TYPE_IART,
            CrPulseProfileType.PULSE_TYPE_PETROL
        };
    }
}
