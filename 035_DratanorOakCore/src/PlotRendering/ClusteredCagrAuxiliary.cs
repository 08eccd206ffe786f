/*
 * Describes a CAGR line running from one category and series pair to another, with its label,
 * colour, thickness and z-order.
 */
#region Namespaces

using Dratanor.Oak.Core.SyntaxStructure;
using Grunt.Chromatics;

#endregion

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record ClusteredCagrAuxiliary(
	ISyntaxNodePath Path,
	ChartLabel Label,
	int ZOrder,
	int FromCategoryIndex,
	int ToCategoryIndex,
	int FromSeriesIndex,
	int ToSeriesIndex,
	Color LineColor,
	double LineThickness,
	bool ArrangeMapBasedCagrPosition)
	: IClusteredPlotAuxiliary,
		ICagrAuxiliary;
