/*
 * Scales a double by a double converter parameter for one-way bindings; a null value gives null,
 * and a missing or non-positive ratio returns the input unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Cascade.View
{
    public class DoubleRatioConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            if (parameter == null)
                return value;

            // Both casts need boxed doubles, so the value 300 with the parameter 0.5 gives 150.
            var input = (double)value;
            var ratio = (double)parameter;

            if (ratio <= 0)
                return input;
            
            return input * ratio;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
