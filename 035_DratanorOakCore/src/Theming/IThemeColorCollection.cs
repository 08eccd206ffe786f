/*
 * Theme colors indexed by base slot and variation, plus a background color.
 */
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Theming;

public interface IThemeColorCollection : IColorCollection
{
	Color BackgroundColor { get; }
	ThemeColor this[ThemeBaseIndex baseIndex, ThemeVariationIndex variationIndex] { get; }
}
