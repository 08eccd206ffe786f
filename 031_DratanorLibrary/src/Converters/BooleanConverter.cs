using System;
using System.Globalization;
using System.Windows.Data;

namespace Dratanor.Library.Converters
{
    /// <summary>
    /// Maps true and false to two values of T; converting back gives true only for the true value.
    /// </summary>
    public class BooleanConverter<T> : IValueConverter
    {
        public BooleanConverter(T trueValue, T falseValue)
        {
            True = trueValue;
            False = falseValue;
        }

        public T True { get; set; }

        public T False { get; set; }

        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is bool b && b ? True : False;

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => value is T t && Equals(t, True);
    }
}
