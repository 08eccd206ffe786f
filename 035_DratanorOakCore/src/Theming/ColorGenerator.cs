using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Dratanor.Library.Colorspace;

namespace Dratanor.Oak.Core.Theming
{
	/// <summary>
	/// Derives five tint or shade variations from a base colour, choosing modifiers by lightness.
	/// </summary>
	public class ColorGenerator : IColorGenerator
	{
		private static IEnumerable<float> GetTintOrShadeModifiers(HslColor hslBaseColor)
		{
			if (hslBaseColor == null)
			{
				throw new ArgumentNullException(nameof(hslBaseColor));
			}

			List<float> modifiers;

			// Determine which variation modifiers to use for the scheme based on how dark the supplied color is.
			if ( hslBaseColor.L < 0.001 )
			{
				// HSL equal 0.
				modifiers = new List<float> { 0.5f, 0.35f, 0.25f, 0.15f, 0.05f };
			}
			else if ( hslBaseColor.L < 0.2 )
			{
				// HSL considered dark
				modifiers = new List<float> { 0.9f, 0.75f, 0.5f, 0.25f, 0.1f };
			}
			else if ( hslBaseColor.L <= 0.8 )
			{
				// HSL considered normal
				modifiers = new List<float> { 0.8f, 0.6f, 0.4f, -0.25f, -0.5f };
			}
			else if ( hslBaseColor.L <= 0.999 )
			{
				// HSL considered light
				modifiers = new List<float> { -0.1f, -0.25f, -0.5f, -0.75f, -0.9f };
			}
			else
			{
				// HSL equal 1.0f, so pure white.
				modifiers = new List<float> { -0.05f, -0.15f, -0.25f, -0.35f, -0.5f };
			}

			return modifiers;
		}

		/// <summary>
		/// Always returns five colours, in the order of the modifiers.
		/// </summary>
		public Color[] GenerateColors(Color baseColor)
		{
			var hslBaseColor = HslColor.FromRgbColor(baseColor);

			return GetTintOrShadeModifiers(hslBaseColor)
				.Select(m => hslBaseColor.TintOrShade(m).ToRgbColor())
				.ToArray();
		}
	}
}
