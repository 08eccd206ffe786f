/*
 * Applies an opacity chosen per binding to a color or solid brush. Convert reads the opacity from
 * the converter parameter through ParseOpacity and rejects values outside [0, 1]. It then rebuilds
 * the color with that alpha through TranslatedColor, wrapping the result in a new brush when the
 * input was a brush; unrecognised values pass through and ConvertBack is unsupported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Dratanor.Library.Converters
{
    /// <summary>
    /// Converts a color from one brush type to another, using
    /// either a specified alpha value.
    /// </summary>
    public sealed class ColorOpacityConverter : IValueConverter
    {
        /// <summary>
        /// Accepts a float, an invariant-culture string such as "0.5", or anything Convert.ToSingle
        /// handles; any failure falls back to full opacity.
        /// </summary>
        static float ParseOpacity(object parameter)
        {
            try
            {
                return parameter switch
                {
                    float f => f,
                    string s => float.Parse(s, CultureInfo.InvariantCulture),
                    _ => System.Convert.ToSingle(parameter, CultureInfo.InvariantCulture),
                };
            }
            catch
            {
                return 1.0f;
            }
        }

        static Color TranslatedColor(Color input, float opacity)
                {
            // The cast truncates, so 0.5 gives 127, not 128, and 1.0 gives 255.
            return Color.FromArgb((byte)(255 * opacity), input.R, input.G, input.B);
        }

        #region IValueConverter Members

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Get the opacity value.
            float opacity = ParseOpacity(parameter);

            // The check runs after parsing, so an unparseable string quietly becomes 1.0 but a
            // parsed 1.5 throws.
            if (opacity < 0.0f || opacity > 1.0f)
            {
                throw new ArgumentOutOfRangeException(
                    string.Format("The opacity parameter must be in the range [0, 1], but it was '{0}'", opacity),
                    nameof(parameter));
        }

            if (value is Color)
            {
                Color color = (Color) value;
                return TranslatedColor(color, opacity);
            }
            else if (value is SolidColorBrush)
            {
                SolidColorBrush input = value as SolidColorBrush;
                return new SolidColorBrush(TranslatedColor(input.Color, opacity));
            }

            // If we can't figure out what to do, just pass through the value.
            return value;
        }

        #endregion
}
}
