using System;
using System.Globalization;

namespace Cascade.Model
{
    /// <summary>
    /// How dates and times are written to the program's SQLite files and reports.
    /// </summary>
    public static class DateTimeExtensions
    {
        public const string DatabaseDateTimeFormatString = "yyyy-MM-dd HH:mm:ss.FFFFFFF";

        /// <summary>
        /// The date part as ISO 8601, e.g. 2024-03-15.
        /// </summary>
        public static string DateAsIsoString(this DateTime date)
        {
            return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }
    }
}
