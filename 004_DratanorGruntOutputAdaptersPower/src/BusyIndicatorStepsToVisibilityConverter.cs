/*
 * Value converter that makes an element visible only when the bound value is a ProgressSteps
 * instance and collapses it for null or any other type. ConvertBack returns UnsetValue, so no
 * value flows back to the source.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
	public class BusyIndicatorStepsToVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is ProgressSteps) return Visibility.Visible;
			return Visibility.Collapsed;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return DependencyProperty.UnsetValue;
		}
	}
}
