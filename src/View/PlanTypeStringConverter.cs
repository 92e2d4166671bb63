/*
 * Maps an integer plan type to resource text: 1 gives the walk plan string, 0 the tentative plan
 * string, any other number an empty string; ConvertBack is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace Cascade.View
{
    public class PlanTypeStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string retVal;
            bool isDefaultPlan;

            retVal = "";
            // The value is unboxed as int, so a null or non-int binding value throws here.
            isDefaultPlan = (int)value == 1;

            if (isDefaultPlan)
            {
                retVal = Properties.Resources.WalkPlan_String;
            }

            if ((int)value == 0)
            {
                retVal = Properties.Resources.TentativePlanString;
            }

            return retVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
