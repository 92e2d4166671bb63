namespace Cascade.ViewModel
{
    public enum fcommand
    {
        /// <summary>
        /// NaN is first, so it is the value of a default or unset fcommand.
        /// </summary>
        NaN,

        TEST_START,
        TEST_STOP,
        TEST_PAUSE,

        HELP,
        EXIT,
        PREVIOUS_TEST,
        NEXT_TEST,
        OPEN_TEST,
        POWER,

        HP_PUMP_ONOFF,
        TEST_INFO,
        RESET_FLOW,

        // The key a button sits on, for modules that name their buttons by key (CpModuleViewModel).
        F1,
        F2,
        F3,
        F4,
        F5,
        F6,
        F7,
        F8,
        F9,
        F10,
    };
}
