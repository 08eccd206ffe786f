using Dratanor.Foundation;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering.Components;

/// <summary>
/// Effective obstacle point derived from an existing category-change connector polyline.
/// </summary>
public sealed record WaterfallConnectorInteractionPoint(
    IWaterfallInteractionTarget Target,
    Point Position,
    WaterfallConnectorInteractionSlot Slot,
    int CategoryIndex);
