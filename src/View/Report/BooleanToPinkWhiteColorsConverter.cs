/*
 * Binding converter that turns a boolean into a background brush: true or null yields the pink
 * brush, and false yields the other one.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Cascade.View.Report
{
	internal sealed class BooleanToPinkWhiteColorsConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var config = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffefefef"));
			var pinkBack = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F8E1E1"));
			if(value == null)
				return pinkBack;
			// A non-null value that is not a bool throws InvalidCastException here.
			bool isChecked = (bool)value;
			if(isChecked)
			{
				return pinkBack;
			}
			else
				return config;		
		}
		/// <summary>
		/// Always throws, so this converter supports only one-way bindings.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
