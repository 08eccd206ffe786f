/*
 * Series in a categorical plot space that carries only its chart label.
 */
using Dratanor.Oak.Core.PlotRendering.Spaces;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record CategoricalSpaceSeries(
    ChartLabel Label
) : ISeries<CategoricalPlotSpaceDefinition>;
