/*
 * Converts between RGB colours and hue, saturation and value: FromColor derives the three from a
 * colour's byte channels, and ToRgbColor rebuilds an opaque colour after wrapping any hue into 0
 * to 360.
 */
using System;
using System.Windows.Media;

namespace Dratanor.Library.Colorspace
{
    /// <summary>
    /// A colour as hue (degrees, any value, taken modulo 360), saturation and value (0 to 1).
    /// </summary>
    public readonly struct HsvColor
    {
        public HsvColor(double h, double s, double v)
        {
            H = h;
            S = s;
            V = v;
        }

        public double H { get; }

        public double S { get; }

        public double V { get; }

        public static HsvColor FromColor(Color color)
        {
            // Channels are scaled to 0..1; alpha is not read.
            double r = color.R / 255d, g = color.G / 255d, b = color.B / 255d;
            double max = Math.Max(r, Math.Max(g, b));
            // delta is the spread between the largest and smallest channel; zero means a grey,
            // whose hue stays 0.
            double delta = max - Math.Min(r, Math.Min(g, b));

            double h = 0;
            if (delta > 0)
            {
                // C# % keeps the sign of the dividend, so the red sector can go negative: (255, 0,
                // 128) gives about -30, which the next step turns into about 330.
                if (max == r) h = 60 * (((g - b) / delta) % 6);
                else if (max == g) h = 60 * ((b - r) / delta + 2);
                else h = 60 * ((r - g) / delta + 4);
            }
            if (h < 0) h += 360;

            // Black has max 0, so its saturation is set to 0 instead of dividing by zero.
            return new HsvColor(h, max > 0 ? delta / max : 0, max);
        }

        /// <summary>The opaque RGB colour.</summary>
        public Color ToRgbColor()
        {
            // Wraps any hue, negative ones too: -30 becomes (-30 + 360) % 360 = 330, and 720
            // becomes 0.
            double h = ((H % 360) + 360) % 360;
            double c = V * S;
            // x rises from 0 to c across one 60-degree sector and falls back to 0 across the next.
            double x = c * (1 - Math.Abs((h / 60) % 2 - 1));
            // m lifts all three channels so the largest reaches V; the sector picked below is
            // (int)(h / 60), 0 to 5 because h is below 360.
            double m = V - c;

            (double r, double g, double b) = (int)(h / 60) switch
            {
                0 => (c, x, 0d),
                1 => (x, c, 0d),
                2 => (0d, c, x),
                3 => (0d, x, c),
                4 => (x, 0d, c),
                _ => (c, 0d, x)
            };

            return Color.FromRgb(ToByte(r + m), ToByte(g + m), ToByte(b + m));
        }

        /// <summary>
        /// Clamping to 0..1 before scaling keeps the byte from wrapping; Math.Round rounds halves
        /// to even, so 0.5 gives 127.5 and then 128.
        /// </summary>
        internal static byte ToByte(double channel) => (byte)Math.Round(Math.Clamp(channel, 0, 1) * 255);
    }
}
