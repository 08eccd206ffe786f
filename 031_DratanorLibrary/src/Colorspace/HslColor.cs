using System;
using System.Windows.Media;

namespace Dratanor.Library.Colorspace
{
    /// <summary>
    /// A colour as hue (degrees), saturation and lightness (0 to 1), for tints and shades.
    /// </summary>
    public sealed class HslColor
    {
        public HslColor(double h, double s, double l)
        {
            H = h;
            S = s;
            L = l;
        }

        public double H { get; }

        public double S { get; }

        public double L { get; }

        public static HslColor FromRgbColor(Color color)
        {
            var hsv = HsvColor.FromColor(color);
            double l = hsv.V * (1 - hsv.S / 2);
            double s = l <= 0 || l >= 1 ? 0 : (hsv.V - l) / Math.Min(l, 1 - l);
            return new HslColor(hsv.H, s, l);
        }

        /// <summary>
        /// A positive modifier tints: it moves the lightness that fraction of the way to white. A
        /// negative one shades: it takes that fraction of the lightness away. For L = 0.5, 0.4
        /// gives 0.7 and -0.25 gives 0.375.
        /// </summary>
        public HslColor TintOrShade(float modifier)
        {
            double l = modifier >= 0 ? L + (1 - L) * modifier : L * (1 + modifier);
            return new HslColor(H, S, Math.Clamp(l, 0, 1));
        }

        public Color ToRgbColor()
        {
            double v = L + S * Math.Min(L, 1 - L);
            double s = v <= 0 ? 0 : 2 * (1 - L / v);
            return new HsvColor(H, s, v).ToRgbColor();
        }
    }
}
