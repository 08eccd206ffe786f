/*
 * Value converter that returns false for a boxed double and true for any other value, null
 * included. ConvertBack returns UnsetValue, so a two-way binding writes nothing back to its
 * source.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
	public class BusyIndicatorProgressConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is double) return false;
			return true;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return DependencyProperty.UnsetValue;
		}
	}
}
