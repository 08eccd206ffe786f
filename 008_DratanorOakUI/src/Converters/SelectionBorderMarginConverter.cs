/*
 * One-way WPF converter that shrinks a margin by one unit on every side; for example, (5,3,5,3)
 * becomes (4,2,4,2), and a zero side becomes -1.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dratanor.Oak.UI.Converters
{
    public class SelectionBorderMarginConverter : IValueConverter
    {
        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // The value must unbox to a Thickness; any other bound value throws.
            var margin = (Thickness)value;
            return new Thickness(margin.Left - 1d, margin.Top - 1d, margin.Right - 1d, margin.Bottom - 1d);
        }
    }
}
