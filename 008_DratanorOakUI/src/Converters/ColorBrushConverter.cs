using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Dratanor.Library.Extensions;

namespace Dratanor.Oak.UI.Converters
{
    /// <summary>
    /// Paints a colour of the picker's swatches (<see cref="global::Grunt.Chromatics.Color"/>) as a brush.
    /// One-way only.
    /// </summary>
    public class ColorBrushConverter : IValueConverter
    {
        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return value is global::Grunt.Chromatics.Color color ? new SolidColorBrush(color.ToWpf()) : null;
        }
    }
}
