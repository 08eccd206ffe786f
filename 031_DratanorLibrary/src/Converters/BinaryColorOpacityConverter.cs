/*
 * Strips partial transparency from a color or solid brush in a WPF binding. Convert checks the
 * value's runtime type, sends colors to TranslatedColor and wraps brush results in a new brush,
 * while other values pass through and ConvertBack is unsupported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Dratanor.Library.Converters
{
    public sealed class BinaryColorOpacityConverter : IValueConverter
    {
        static Color TranslatedColor(Color input)
        {
            // A fully transparent input stays fully transparent, so hidden colors remain hidden.
            if (input.A == 0)
            {
                return Colors.Transparent;
            }

            // FromRgb always sets alpha to 255, so alpha 0x80 with RGB 10,20,30 becomes opaque
            // 10,20,30.
            return Color.FromRgb(input.R, input.G, input.B);
        }

        #region IValueConverter Members

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Color)
            {
                Color color = (Color) value;
                return TranslatedColor(color);
            }
            else if (value is SolidColorBrush)
            {
                SolidColorBrush input = value as SolidColorBrush;
                return new SolidColorBrush(TranslatedColor(input.Color));
            }

            // If we can't figure out what to do, just pass through the value.
            return value;
        }

        #endregion
    }
}
