using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Dratanor.Library.Converters
{
    /// <summary>
    /// Converts a color from one brush type to another, using
    /// the alpha defined within this converter.
    /// </summary>
    public sealed class FixedColorOpacityConverter : IValueConverter
    {
        /// <summary>
        /// Expected within [0, 1], because values outside wrap or misbehave in the byte cast and
        /// nothing here checks the range.
        /// </summary>
        public float Opacity { get; set; } = 1.0f;

        static Color TranslatedColor(Color input, float opacity)
        {
            // For example an Opacity of 0.25 gives alpha (byte)63.75 = 63.
            return Color.FromArgb((byte)(255 * opacity), input.R, input.G, input.B);
        }

        #region IValueConverter Members

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            if (value is Color)
            {
                Color color = (Color) value;
                return TranslatedColor(color, Opacity);
            }
            else if (value is SolidColorBrush)
            {
                SolidColorBrush input = value as SolidColorBrush;
                return new SolidColorBrush(TranslatedColor(input.Color, Opacity));
            }

            // If we can't figure out what to do, just pass through the value.
            return value;
        }

        #endregion
    }
}
