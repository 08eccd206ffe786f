/*
 * Blends two colors linearly: Blend checks that the factor lies in [0,1], then moves each of R, G
 * and B from the first color toward the second through InterpolateColorChannel, which repeats the
 * check so it can also be called on its own.
 */
using System;
using System.Windows.Media;

namespace Dratanor.Library.BlendingModes {
	public class LinearColorInterpolation {

		public static Color Blend(Color c1, Color c2, double interpolationFactor) {
			if (interpolationFactor < 0d || interpolationFactor > 1d) {
				throw new ArgumentException(
					string.Format(
						"The interpolation factor must be in the range [0,1], but was '{0:0.###}'",
						interpolationFactor), "interpolationFactor");
			}
			byte r = InterpolateColorChannel(c1.R, c2.R, interpolationFactor);
			byte g = InterpolateColorChannel(c1.G, c2.G, interpolationFactor);
			byte b = InterpolateColorChannel(c1.B, c2.B, interpolationFactor);
			// Color.FromRgb sets alpha to 255, so neither input's alpha carries over.
			return Color.FromRgb(r, g, b);
		}

		public static byte InterpolateColorChannel(
			byte firstValue, byte secondValue, double interpolationFactor) {
			if (interpolationFactor < 0d || interpolationFactor > 1d) {
				throw new ArgumentException(
					string.Format(
						"The interpolation factor must be in the range [0,1], but was '{0:0.###}'",
						interpolationFactor), "interpolationFactor");
			}
			// The step is a share of the gap: going from 200 to 100 at 0.25 gives 25, so the
			// result is 175. Math.Round rounds halves to even, so a gap of 1 at 0.5 gives 0.
			byte distanceToOriginalValue =
				(byte) Math.Round(Math.Abs(firstValue - secondValue) * interpolationFactor, (0));
			return firstValue < secondValue
				? (byte) Math.Min(255, firstValue + distanceToOriginalValue)
				: (byte) Math.Max(0, firstValue - distanceToOriginalValue);
		}
	}
}
