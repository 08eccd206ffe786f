/*
 * An immutable radar point that ties a syntax node path to a category slot, an optional value, a
 * style and a label.
 */
using Dratanor.Oak.Core.PlotRendering.Spaces;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record RadarDataPoint(
    ISyntaxNodePath NodePath,
    int CategoryIndex,
    double? Value,
    IChartElementStyle Style,
    ChartLabel Label,
    bool IsInverted = false
) : IPlotDataPoint<RadarSpaceDefinition>;
