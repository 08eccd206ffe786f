/*
 * Computes interaction data for a waterfall chart: connector interaction points, force-to-base
 * actions, glue slots, stacklet interactions for one segment and the bounds of one segment. Both
 * per-segment calls take a WaterfallSegmentKey.
 */
using System.Collections.Immutable;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.PlotRendering.Components;

namespace Dratanor.Oak.Core.PlotRendering;

public interface IWaterfallConnectorInteractionPointCalculator
{
    ImmutableArray<WaterfallConnectorInteractionPoint> CalculateAllConnectorInteractions();

    ImmutableArray<IStackletInteraction> CalculateAllForceToBaseActions();

    ImmutableArray<WaterfallGlueInteractionSlot> CalculateAllGravityPoints();

    ImmutableArray<IStackletInteraction> CalculateAllStackletInteractions(WaterfallSegmentKey segmentKey);

    Rectangle CalculateSegmentBounds(WaterfallSegmentKey segmentKey);
}
