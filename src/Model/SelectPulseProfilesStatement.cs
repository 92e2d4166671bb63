namespace Cascade.Model
{
    /// <summary>
    /// The columns of a maker's piezo pulse profile table, in the order the profiles read them by
    /// index.
    /// </summary>
    public static class SelectPulseProfilesStatement
    {
        public static readonly string[] TABLE_COLUMNS =
        {
            "row_id", "name", "PulseProfileType", "profile_id", "p_start", "p_low_pressure", "u_low_pressure",
            "p_high_pressure", "u_high_pressure", "u_start", "u_piezo", "i_piezo", "t_charge_piezo", "pulse_width_voltage_ratio"
        };
    }
}
