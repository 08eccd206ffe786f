/*
 * Pairs a nullable pie value with its syntax-node path, style and label.
 */
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record PlotDataPoint1(
    ISyntaxNodePath NodePath,
    double? DataPoint,
    PiePlotElementStyle Style,
    ChartLabel Label)
    : IPlotDataPoint<SingleSpaceDefinition>;
