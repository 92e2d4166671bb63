namespace Cascade.Model.DeviceCommunication
{
    public enum CalibrationStatus
    {
        /// <summary>
        /// NOT_DEFINED is -1, so INITIAL_STATE is 0 and the rest follow as 1 to 7, ending with
        /// HP_SAMPLE_RATE_LOW at 7.
        /// </summary>
        CALIBRATION_NOT_DEFINED = -1,
        CALIBRATION_INITIAL_STATE,          // calibration not runned yet at all. this state report calibration object, but no sampling
        CALIBRATION_RUNNING,                // calibration is running right now
        CALIBRATION_SUCCESSFUL,             // calibrating was successful, you able to receive calibration
        CALIBRATION_BAD_CONFIGURATION,      // your configuration is bad
        /// <summary>
        /// The failure states differ in which report stays valid, so check the exact status before
        /// reading any report.
        /// </summary>
        CALIBRATION_PROCESSING_FAILED,      // calibration procedure not success at all and work is over. Report of page sampling is valid only!
        CALIBRATION_SAMPLING_FAILED,        // some error in sampling. You able to view report of sampling before crash only!
        CALIBRATION_BAD_COMMAND,            // ypu trasmitted bad command
        CALIBRATION_HP_SAMPLE_RATE_LOW      // ой, слишком маленький период дискретизации HP-сенсора. 
                                            // в данном состоянии вы увидите данные по последней успешной 
                                            // проведенной калибровки

    };
}
