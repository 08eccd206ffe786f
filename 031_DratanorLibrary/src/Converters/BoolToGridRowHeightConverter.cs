using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dratanor.Library.Converters
{
    /// <summary>
    ///  Provides a converter property for converting a boolean result into
    ///  one of two grid heights.
    /// </summary>
    public class BoolToGridRowHeightConverter : IValueConverter
    {
        #region IValueConverter Members

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed int above zero maps back to true, so a zero, a negative or a non-int
            // height gives false.
            return  value is int && (int)value > 0;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything other than a boxed true gives height 0, and true returns the binding
            // parameter unchanged.
            return (!(value is bool) || !(bool) value) ? 0 : parameter;
        }
        #endregion
    }
}
