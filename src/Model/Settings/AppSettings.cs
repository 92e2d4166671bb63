using System.Configuration;
using System.Globalization;

namespace Cascade.Model.Settings
{
    /// <summary>
    /// Program-wide settings read by the device calibration, from the program's settings file
    /// (App.config, shipped beside the program as Cascade.dll.config).
    /// </summary>
    public class AppSettings
    {
        public static AppSettings Instance { get; } = new AppSettings();

        /// <summary>
        /// Start reference of the calibration's first and second stage.
        /// </summary>
        public double ref_start = Read("ref_start");
        public double ref_start_stage2 = Read("ref_start_stage2");

        private static double Read(string key)
            => double.Parse(ConfigurationManager.OpenExeConfiguration(typeof(AppSettings).Assembly.Location).AppSettings.Settings[key].Value, CultureInfo.InvariantCulture);
    }
}
