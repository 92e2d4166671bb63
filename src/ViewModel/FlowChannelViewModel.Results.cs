/*
 * Builds one text summary of four nullable measurements: response time, resistance, MDP width and
 * detected pulse width. Each value is formatted only when it lies within bounds from EmbeddedData.
 * The two width sections are appended only when their formatted text differs from a string-table
 * entry. OnModelChanged rebuilds the summary; the property setters raise notifications but do not
 * rebuild it.
 */
using System;

namespace Cascade.ViewModel
{
    public partial class FlowChannelViewModel : ViewModel
    {
        /// <summary>
        /// Stored in the maximumValue field, so setting ReponseTime also changes whatever else
        /// reads that field.
        /// </summary>
        public double? ReponseTime { get { return maximumValue; } set { maximumValue = value; OnPropertyChanged(); } }
        public double? MDPWidth { get { return cachedMdpWidth; } set { cachedMdpWidth = value; OnPropertyChanged(); } }
        /// <summary>
        /// Unlike the neighbouring setters, this one raises no change notification.
        /// </summary>
        public string AdditionalResults { get => additionalResults; set { additionalResults = value; } }

        /// <summary>
        /// Returns an empty string for null or out-of-range input. With bounds 0 and 10, a value of
        /// 5 is formatted but 12 is not. Exceptions from ToString, such as a bad format string, are
        /// swallowed and also give an empty string.
        /// </summary>
        private string FormatMeasurement(double? p, string result, double minValue, double maxValue)
        {
            string correctDisplay = string.Empty;

            if (p == null)
                return correctDisplay;
            try
            {
                if (p >= minValue && p <= maxValue)
                {
                    double d = (p.Value);
                    correctDisplay = d.ToString(result);
                }
            }
            catch
            {
            }
            return correctDisplay;
        }

        private void CalulateAdditionalResultsString()
        {
            // Response time and resistance are always written, with an empty value when out of
            // range; the summary is rebuilt from scratch on every call.
            additionalResults = StringTable.rnf(53306) + FormatMeasurement(ReponseTime, StringTable.rnf(53622), EmbeddedData.GetDouble(0), EmbeddedData.GetDouble(18)) + StringTable.rnf(53597);
            additionalResults = additionalResults + StringTable.rnf(53946) + FormatMeasurement(Resistance, StringTable.rnf(55493), EmbeddedData.GetDouble(60), EmbeddedData.GetDouble(5)) + StringTable.rnf(55418);
            string result = FormatMeasurement(MDPWidth, StringTable.rnf(53622), EmbeddedData.GetDouble(19), EmbeddedData.GetDouble(61));
            if (result != StringTable.rnf(53310))
            {
                additionalResults = additionalResults + StringTable.rnf(55662) + result + StringTable.rnf(53597);
            }
            string pulseWidth = FormatMeasurement(DetectedPulseWidth, StringTable.rnf(53622), EmbeddedData.GetDouble(19), EmbeddedData.GetDouble(61));
            if (pulseWidth != StringTable.rnf(53310))
            {
                additionalResults = additionalResults + StringTable.rnf(55655) + pulseWidth + StringTable.rnf(53597);
            }
            // Notification goes out only after every section has been appended.
            OnPropertyChanged(StringTable.rnf(55644));
        }

        private void OnModelChanged(object sender, EventArgs e)
        {
            CalulateAdditionalResultsString();
        }

        public double? DetectedPulseWidth { get { return detectedPulseWidth; } set { detectedPulseWidth = value;  OnPropertyChanged(); } }
        public double? Resistance { get { return resistance; } set { resistance = value; OnPropertyChanged(); } }
    }
}
