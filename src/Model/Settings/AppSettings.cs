namespace Cascade.Model.Settings
{
    /// <summary>
    /// Program-wide settings read by the device calibration.
    /// </summary>
    public class AppSettings
    {
        public static AppSettings Instance { get; } = new AppSettings();

        /// <summary>
        /// Start reference of the calibration's first and second stage.
        /// </summary>
        public double ref_start;
        public double ref_start_stage2;
    }
}
