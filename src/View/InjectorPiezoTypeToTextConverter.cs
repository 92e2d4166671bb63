/*
 * Turns a nullable boolean binding value into display text from the resource strings: true gives
 * the MicroVersion text, and false or null give the CRSystem text; ConvertBack is not supported.
 */
using System;
using System.Windows.Data;

namespace Cascade.View
{
    public class InjectorPiezoTypeToTextConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string MV=Properties.Resources.MicroVersion;
            string CRS=Properties.Resources.CRSystem;
            // Null is checked before the cast, because unboxing null to bool would throw.
            if (value == null)
            {
                return CRS;
            }

            if ((bool)value)
            {
                return MV;
            }
            else
            {
                return CRS;
            }
            
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
