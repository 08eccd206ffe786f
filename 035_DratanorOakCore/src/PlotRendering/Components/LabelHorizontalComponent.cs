/*
 * Maps a label placement and an optional value to a vertical anchor point, where inside labels use
 * Base or End alignment and flip their anchor for negative or null values.
 */
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering.Components
{
    public static class LabelHorizontalComponent
    {
        public static VerticalAnchorPoint ToVerticalAnchorPoint(this ILabelPlacement labelPlacement, double? value)
        {
            if (labelPlacement is LabelPlacementInside li)
            {
                switch (li.Alignment)
                {
                    case InsideLabelAlignment.Base:
                        // A zero or positive value anchors at Bottom, while a null value is
                        // treated like a negative one, so -3 or null gives Top.
                        return value is not null && value >= 0
                            ? VerticalAnchorPoint.Bottom
                            : VerticalAnchorPoint.Top;
                    case InsideLabelAlignment.Center:
                        return VerticalAnchorPoint.Middle;
                    case InsideLabelAlignment.End:
                        // Mirrors Base: 5 gives Top, and -5 or null gives Bottom.
                        return value is not null && value >= 0
                            ? VerticalAnchorPoint.Top
                            : VerticalAnchorPoint.Bottom;
                    default:
                        break;
                }
            }

            // Non-inside placements and unlisted alignments fall back to Middle.
            return VerticalAnchorPoint.Middle;
        }
    }
}
