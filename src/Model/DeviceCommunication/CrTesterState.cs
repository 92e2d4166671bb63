/*
 * Lists tester states with implicit values counted from zero in declaration order (Idle is 0,
 * Error is 11), so inserting or reordering members changes every later value.
 */
namespace Cascade.Model.DeviceCommunication
{
    // please keep conform with cr_tester.h
    public enum CrTesterState
    {
        Idle,
        Running,
        Running_wait_voltage,
        Running_wait_motor,
        Running_wait_pressure,
        Running_wait_pressure_shutdown,
        Running_prepare_pulses,
        Running_main_pulses,
        Results_ok,
        Paused,
        Done,
        Error,
        MotorError,
        PressureError
    };
}
