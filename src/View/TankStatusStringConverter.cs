/*
 * Maps a TemperatureStatusEnum value to display text from the project resources; invalid, fault
 * and missing share one text, while an unlisted value gets the empty-status text instead of the
 * failure text the colour converter gives it. ConvertBack maps nothing and returns null.
 */
using Cascade.Model.DeviceCommunication;
using System;
using System.Globalization;
using System.Windows.Data;


namespace Cascade.View
{
    public class TankStatusStringConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // As in the colour converter, a null value or another boxed type makes this unboxing
            // cast throw.
            switch ((TemperatureStatusEnum)value)
            {
                case TemperatureStatusEnum.TEMPERATURE_OK:
                    return Properties.Resources.TemperatureStatus_Ok;
                case TemperatureStatusEnum.TEMPERATURE_INVALID:
                case TemperatureStatusEnum.TEMPERATURE_FAULT:
                case TemperatureStatusEnum.TEMPERATURE_MISSING:
                    return Properties.Resources.TemperatureStatus_Invalid;
                case TemperatureStatusEnum.TEMPERATURE_TANK_COOLING:
                    return Properties.Resources.TemperatureStatus_CoolingTank;
                case TemperatureStatusEnum.TEMPERATURE_TANK_HEATING:
                    return Properties.Resources.TemperatureStatus_HeatingTank;
                default:
                    return Properties.Resources.TemperatureStatus_Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            
            return null;
        }
    }
}
