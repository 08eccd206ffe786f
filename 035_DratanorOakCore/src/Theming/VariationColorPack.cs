/*
 * A color pack whose variation colors are generated once, in the constructor, from its base color;
 * ColorGenerator yields five tints or shades per color.
 */
using System;
using System.Collections.Immutable;
using System.Windows.Media;

namespace Dratanor.Oak.Core.Theming
{
	public sealed class VariationColorPack : DefaultColorPack, IStaticVariationsColorPack
	{
		public VariationColorPack(Color baseColor, IColorGenerator colorGenerator)
			: base(baseColor)
		{
			if (colorGenerator == null)
				throw new ArgumentNullException(nameof(colorGenerator));

			Variations = colorGenerator.GenerateColors(baseColor).ToImmutableArray();
		}

		public ImmutableArray<Color> Variations { get; }
	}
}
