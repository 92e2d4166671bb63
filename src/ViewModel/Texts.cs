namespace Cascade.ViewModel
{
    /// <summary>
    /// Status texts of the calibration dialog.
    /// </summary>
    public static class Texts
    {
        /// <summary>
        /// Each read calls the localizer again, so nothing is cached here; the keys must match the
        /// resource entries as spelled.
        /// </summary>
        public static string WaitingForDevice => Localizer.GetLocalized("WaitingForDevice");
        public static string MeasurementInProgress => Localizer.GetLocalized("MeasurementInProgress");
        public static string CalibrationFinished => Localizer.GetLocalized("CalibrationFinished");
        public static string Eror => Localizer.GetLocalized("Eror");
    }
}
