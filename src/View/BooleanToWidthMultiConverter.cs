using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Cascade.View
{
    public class BooleanToWidthMultiConverter : IMultiValueConverter
    {
        /// <summary>
        /// Evaluates boolean variables and returns a star GridLength if all variables are true, otherwise auto 
        /// </summary>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use (not implemented).</param>
        /// <param name="culture">The culture to use in the converter (not implemented).</param>

        public object Convert(object[] values, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // Non-bool entries are ignored, so they never force the Auto width.
            var boolValues = values.OfType<bool>();

            // With no bool inputs All() is true and the column gets the 17* width. The star weight
            // is relative to sibling star columns, and Auto sizes to content.
            return boolValues.All(b => b) ?
                new GridLength(17, GridUnitType.Star) :
                new GridLength(0, GridUnitType.Auto);

        }

        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; a TwoWay multi-binding would throw here.
            throw new NotSupportedException();
        }
    }
}
