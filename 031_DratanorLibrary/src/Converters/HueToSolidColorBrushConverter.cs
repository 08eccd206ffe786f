/*
 * Turns a hue into a brush at full saturation and full brightness, and recovers the hue from a
 * brush on the way back; HsvColor does the color math in both directions.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Dratanor.Library.Colorspace;

namespace Dratanor.Library.Converters
{
    /// <summary>
    /// Converts a Hue into a <see cref="SolidColorBrush"/> with that hue.
    /// </summary>
    public sealed class HueToSolidColorBrushConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Only the hue of the brush's color comes back, and its saturation and brightness are
            // dropped.
            return value is SolidColorBrush
                ? HsvColor.FromColor(((SolidColorBrush)value).Color).H
                : value;
        }

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            if (value is double d)
            {
                HsvColor color = new HsvColor(d, 1.0, 1.0);

                SolidColorBrush brush = new SolidColorBrush(color.ToRgbColor());
                // Freezing makes the brush immutable and lets it be used across threads.
                brush.Freeze();
                return brush;
            }

            // Values that are not doubles, such as an int hue, pass through unchanged.
            return value;
        }

        #endregion
    }
}
