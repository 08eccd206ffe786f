/*
 * A line plot as a renderable map element. It is identified by plot definition key and primary
 * index, and it holds its series as nested arrays of segment data together with its value points.
 */
using System.Collections.Immutable;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.PlotRendering;

public interface ILinePlotMapElement : IRenderableMapElement
{
    PlotDefinitionKey PlotDefinitionKey { get; }

    int PrimaryIndex { get; }

    ImmutableArray<ImmutableArray<LineSeriesSegmentData>> Series { get; }

    ValuePointContainer<LinePoint> ValuePoints { get; }
}
