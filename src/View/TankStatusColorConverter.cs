/*
 * Maps a TemperatureStatusEnum value to a brush for WPF bindings: red for invalid, fault, missing
 * or any unlisted status, green for OK, sky blue while cooling and orange while heating;
 * conversion runs one way only.
 */
using Cascade.Model.DeviceCommunication;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;


namespace Cascade.View
{
    public class TankStatusColorconverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value, or a boxed value of another type, makes this unboxing cast throw.
            switch ((TemperatureStatusEnum)value)
            {                
                case TemperatureStatusEnum.TEMPERATURE_INVALID:
                case TemperatureStatusEnum.TEMPERATURE_FAULT:
                case TemperatureStatusEnum.TEMPERATURE_MISSING:
                    return Brushes.Red;
                case TemperatureStatusEnum.TEMPERATURE_OK:
                    return Brushes.Green;
                case TemperatureStatusEnum.TEMPERATURE_TANK_COOLING:
                    return Brushes.SkyBlue;
                case TemperatureStatusEnum.TEMPERATURE_TANK_HEATING:
                    return Brushes.Orange;
                // Unlisted values share the failure red, so a new status shows as a fault until
                // mapped.
                default:
                    return Brushes.Red;
            }
            
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
