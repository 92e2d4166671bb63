namespace Cascade.Model
{
    /// <summary>
    /// Column names of the Bosch UIS pulse profile table (testplan_pulse_profiles).
    /// </summary>
    public static class DatabaseNaming
    {
        public const string CR_U_NORM = "u_norm";
        public const string CR_U_CLOSE = "u_close";
        public const string CR_U_BOOST = "u_boost";
        public const string CR_I_BOOST = "i_boost";
        public const string CR_T_U_Boost = "t_u_boost";
        public const string CR_T_I_MIN_HOLD = "t_i_min_hold";
        public const string CR_HOLD_REFERENCE = "hold_reference";
        public const string CR_BOOST_REFERENCE = "boost_reference";
        public const string CR_BIP_FANG_WINDOW = "bip_fang_window";
        public const string CR_BIP_CALCULATION_WINDOW = "bip_calculation_window";
        public const string CR_BIP_VOLTAGE = "bip_voltage";
    }
}
