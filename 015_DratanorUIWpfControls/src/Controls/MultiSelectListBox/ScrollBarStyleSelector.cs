/*
 * Converts a bound expanded flag into one of two scroll bar styles; only a boxed true selects
 * Outside, while false, null or any non-bool yields Inside.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dratanor.UI.WpfControls.Controls.MultiSelectListBox
{
    public class ScrollBarStyleSelector : IValueConverter
    {
        public Style Inside { get; set; }

        public Style Outside { get; set; }

        /// <summary>
        /// One-way only: always returns null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool expanded && expanded ? Outside : Inside;
        }
    }
}
