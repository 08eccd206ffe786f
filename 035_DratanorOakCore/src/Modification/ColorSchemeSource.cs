/*
 * Adapts a color scheme to the color source interface. It passes each series index and count
 * straight to the scheme, so the color can differ per series.
 */
using System;
using System.Windows.Media;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Modification
{
	public sealed class ColorSchemeSource : IColorSource
	{
		private readonly IColorScheme _colorScheme;

		public ColorSchemeSource(IColorScheme colorScheme)
		{
			_colorScheme=colorScheme ?? throw new ArgumentNullException(nameof(colorScheme));
		}

		public Color GetColor(int seriesIndex, int seriesCount)
		{
			return _colorScheme.GetColor(seriesIndex, seriesCount);
		}
	}
}
