/*
 * One labelled radar series that stores its data points as given, without validating or reordering
 * them.
 */
using Dratanor.Oak.Core.PlotRendering.Spaces;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class RadarSeries : ISeries<RadarSpaceDefinition>
{
    public RadarSeries(ImmutableArray<RadarDataPoint> points, ChartLabel label)
    {
        Points = points;
        Label = label;
    }

    public ChartLabel Label { get; }

    public ImmutableArray<RadarDataPoint> Points { get; }
}
