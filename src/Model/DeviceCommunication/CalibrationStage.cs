namespace Cascade.Model.DeviceCommunication
{
    /// <summary>
    /// Stage of the root device's calibration: the injector (preconditioning) stage first, then the
    /// flow meter stage, which the device starts with its second start reference.
    /// </summary>
    public enum CalibrationStage
    {
        CALIBRATION = 0,
        PRECONDITIONING = 1
    }
}
