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
    };
}
