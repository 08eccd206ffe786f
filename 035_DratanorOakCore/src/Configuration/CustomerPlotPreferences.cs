/*
 * Holds a fixed set of plot preference overrides for one customer: an RGB 0x19 border of thickness
 * 0.75, a transparent rectangle fill and an accent text box fill. These fills are the reverse of
 * the base container's defaults.
 */
namespace Dratanor.Oak.Core.Configuration;

using Dratanor.Oak.Core.Theming;
using global::Grunt.Chromatics;

public static class CustomerPlotPreferences
{
	public static PlotPreferenceOverrides Zalvaro
	{
		get;
	} = new()
	{
		BorderColor = ColorPointer.FromRgb(0x19, 0x19, 0x19),
		BorderThickness = 0.75,
		DefaultAuxiliaryRectangleFillColor = ColorPointer.FromColor(Colors.Transparent),
		DefaultAuxiliaryTextBoxFillColor = new PageColorPointer(ThemeBaseIndex.Accent1, ThemeVariationIndex.BaseColor),
	};
}
