/*
 * Exposes the waterfall segment key that a gravity interaction slot refers to.
 */
using Dratanor.Oak.Core.Chart;

namespace Dratanor.Oak.Core.PlotRendering;

public interface IWaterfallGravityInteractionSlot
{
	WaterfallSegmentKey Key { get; }
}
