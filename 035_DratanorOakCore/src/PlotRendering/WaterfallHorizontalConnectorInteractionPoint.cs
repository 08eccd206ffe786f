/*
 * Immutable record of one interaction point on a horizontal waterfall connector, tied to its
 * category index.
 */
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record WaterfallHorizontalConnectorInteractionPoint(IWaterfallInteractionTarget Target, Point Position, WaterfallConnectorInteractionSlot Slot, int CategoryIndex);
