/*
 * Shows a bound value as text and parses edited text back into a double for two-way binding.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dratanor.Library.Converters
{
    /// <summary>
    /// A converter that will convert a double value to a string.
    /// </summary>
    public class DoubleToStringConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // TryParse uses the current culture; input that is not a string or fails to parse
            // returns UnsetValue, so the binding leaves the source unchanged.
            return double.TryParse(value as string, out double result) ? result : DependencyProperty.UnsetValue;
        }

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            return value.ToString();
        }

        #endregion
    }
}
