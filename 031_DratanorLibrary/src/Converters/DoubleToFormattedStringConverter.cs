using System;
using System.Globalization;
using System.Windows.Data;

namespace Dratanor.Library.Converters
{
    /// <summary>
    /// Provides a converter that will convert a <see cref="Double"/>
    /// to a string, using the details provided in the <see cref="Format"/>
    /// property.
    /// </summary>
    public class DoubleToFormattedStringConverter : IValueConverter
    {
        public string Format { get; set; }

        /// <summary>
        /// Returned for NaN and either infinity, and it may be null if never set.
        /// </summary>
        public string InvalidString { get; set; }

        #region IValueConverter Members

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // A value that is not a double, including null, is passed through unchanged rather
            // than formatted.
            if (!(value is double))
            {
                return value;
            }

            double d = (double) value;

            if (double.IsNaN(d) || double.IsInfinity(d))
            {
                return InvalidString;
            }

            // Formats with the current thread culture, not the culture argument, so decimal
            // separators follow the thread's culture.
            return d.ToString(Format);
        }

        #endregion
    }
}
