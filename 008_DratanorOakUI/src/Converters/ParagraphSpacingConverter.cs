using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dratanor.Oak.UI.Converters
{
    /// <summary>
    /// Turns a paragraph spacing into the paragraph's margin: the space goes below the paragraph,
    /// as the text renderer adds it after each block; no spacing gives no margin. One-way only.
    /// </summary>
    public class ParagraphSpacingConverter : IValueConverter
    {
        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return new Thickness(0d, 0d, 0d, value is double spacing ? spacing : 0d);
        }
    }
}
