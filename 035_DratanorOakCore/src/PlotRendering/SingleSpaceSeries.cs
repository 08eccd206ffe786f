/*
 * A labelled series of single-space data points with an Explode flag.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record SingleSpaceSeries(
    ImmutableArray<PlotDataPoint1> Points,
    ChartLabel Label,
    bool Explode
) : ISeries<SingleSpaceDefinition>;
