using Dratanor.Oak.Core.PlotRendering.ChartElementStyles;

using Grunt.Chromatics;

using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Enums;

/***********************************************************/
namespace Dratanor.Oak.Core.PlotRendering.ChartElementStyles;
/***********************************************************/
public sealed record DumbbellPlotElementStyle(Color LineColor, double LineThickness, Line LineDashStyle, MarkerKind MarkerKind, Color MarkerFill, uint MarkerWidth, uint MarkerHeight, int ZOrder = 0) : IChartElementStyle, IMarkerElementStyle {
	/**************************************************/
}
