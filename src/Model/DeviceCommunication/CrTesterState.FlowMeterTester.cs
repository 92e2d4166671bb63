/*
 * Lists the states a flow meter tester can report: plain or reasoned not-running states (failed
 * connections, mismatched mainboard, invalid parameters), a general communication failure, then
 * initializing, running, pausing and paused.
 */
namespace Cascade.Model.DeviceCommunication
{
    /// <summary>
    /// State of a (flow meter) tester.
    /// </summary>
    public enum CrTesterState
    {
        NotRunning,
        NotRunning_TwoConnectionsFailed,
        NotRunning_ControlConnectionFailed,
        NotRunning_MeasureConnectionFailed,
        NotRunning_MainboardTypeNotMatching,
        NotRunning_ParametersInvalid,
        ExecutingGeneralCommFail,
        Initializing,
        Running,
        Pausing,
        Paused,
        ProgressInfoFallback
    }
}
