using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Cascade.View
{
    public class BooleanToVisibilityMultiConverter : IMultiValueConverter
    {
        /// <summary>
        /// Evaluates boolean variables and returns Visibility.Visible if all variables are true, otherwise Visibility.Collapsed
        /// </summary>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use (not implemented).</param>
        /// <param name="culture">The culture to use in the converter (not implemented).</param>

        public object Convert(object[] values, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // Non-bool entries, including unset binding values, are dropped rather than counted as
            // false.
            var boolValues = values.OfType<bool>();

            // All() is true on an empty sequence, so no bool inputs at all yields Visible.
            return boolValues.All(b => b) ? Visibility.Visible : Visibility.Collapsed;

        }

        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; a TwoWay multi-binding would throw here.
            throw new NotSupportedException();
        }
    }
}
