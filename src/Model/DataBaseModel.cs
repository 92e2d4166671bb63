namespace Cascade.Model
{
    /// <summary>
    /// Column names and the sort order of the DCI2 solenoid pulse profile tables.
    /// </summary>
    public static class DataBaseModel
    {
        public const string SortCrInjectorBoschDCI2Solenoid = " ORDER BY profile_id";

        public static class Configuration
        {
            public const string CrInjectorBoschDCI2SolenoidID = "profile_id";
            public const string CrInjectorBoschGDANameGUID = "guid";
            public const string CrInjectorBoschGDATypeGUID = "profile_type";
            public const string CrInjectorBoschDCI2SolenoidFieldUNorm = "u_norm";
            public const string CrInjectorBoschDCI2SolenoidFieldUBoost = "u_boost";
            public const string CrInjectorBoschDCI2SolenoidFieldIBoost = "i_boost";
            public const string CrInjectorBoschDCI2SolenoidFieldIBeginning = "i_beginning";
            public const string CrInjectorBoschDCI2SolenoidFieldIHold = "i_hold";
        }
    }
}
