namespace Dratanor.Oak.Core.PlotRendering;

using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Chart;

/// <summary>
/// Describes a waterfall chart interaction slot covering the boundary between two stacklets,
/// or between a stacklet and a base stacklet, within a waterfall stack.
/// The user alt-drags at most one of these at a time to arrange their relative ordering.
/// </summary>
/// <param name="Key">The <see cref="WaterfallSegmentKey"/> of the stacklet immediately preceding this slot's boundary in waterfall order.</param>
/// <param name="Start">The start point of the line at this slot's boundary.</param>
/// <param name="End">The end point of the line at this slot's boundary.</param>
/// <param name="StackletIsGlued">When <c>true</c>, <see cref="Key"/> is glued to the stacklet immediately following it in waterfall order.</param>
public sealed record WaterfallGlueInteractionSlot(WaterfallSegmentKey Key, Point Start, Point End, bool StackletIsGlued);
