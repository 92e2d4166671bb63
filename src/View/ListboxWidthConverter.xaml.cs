/*
 * Shifts a double binding value by a fixed amount: Convert subtracts it and ConvertBack adds it
 * back, so the two round-trip.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Cascade.View
{
    public class ListboxWidthConverter : IValueConverter
    {
        /// <summary>
        /// Read once when the converter is built, then used by both directions.
        /// </summary>
        double scrollbarWidth = EmbeddedData.GetDouble(10);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-double or null value gives null.
            double? width = value as double?;

            return width != null ? width.Value - scrollbarWidth : (double?)null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double? width = value as double?;

            return width != null ? width.Value + scrollbarWidth : (double?)null;
        }
    }
}
