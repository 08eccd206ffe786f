/*
 * A value-space series that holds only its PlotDataPoint2 points, with no label.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record ValueSpaceSeries(ImmutableArray<PlotDataPoint2> Points) : ISeries<ValueSpaceDefinition>;
