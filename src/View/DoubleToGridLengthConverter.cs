/*
 * Converts a double to a pixel-unit GridLength and back for WPF bindings, so a numeric property
 * can size a grid row or column.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Cascade.View
{
    public class DoubleToGridLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing throws InvalidCastException unless value is a boxed double, so int or null
            // input fails.
            double newRedWidth = (double)value;

            GridLength b = new GridLength(newRedWidth);


            return b;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            GridLength b = (GridLength)value;
            // Only the number comes back, so any star or Auto unit is lost.
            return b.Value;
        }
    }
}
