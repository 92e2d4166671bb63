/*
 * Inverts a boolean in both binding directions and passes null through unchanged, so the same
 * negation serves source-to-target and target-to-source; a non-null value must be a bool for the
 * cast.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Cascade.View
{
    public class BooleanNegationValueConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType,
                               Object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;
            return !(bool)value;
        }

        public Object ConvertBack(Object value, Type targetType,
                                   Object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;
            return !(bool)value;
        }
    } 

}
