/*
 * Picks the horizontal anchor for a label from its placement and the sign of its value.
 */
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering;

public static class LabelVerticalComponent
{
    public static HorizontalAnchorPoint ToHorizontalAnchorPoint(this ILabelPlacement labelPlacement,
        double? value)
    {
        if (labelPlacement is LabelPlacementInside placementInside)
            switch (placementInside.Alignment)
            {
                case InsideLabelAlignment.Base:
                    // Base anchors Left for values of zero or more and Right for negative ones; a
                    // null value fails the >= 0 pattern and is treated like a negative value.
                    return value is >= 0 ? HorizontalAnchorPoint.Left : HorizontalAnchorPoint.Right;
                case InsideLabelAlignment.Center:
                    return HorizontalAnchorPoint.Center;
                case InsideLabelAlignment.End:
                    // End mirrors Base, so a value of 5 gives Right and -5 gives Left.
                    return value is >= 0 ? HorizontalAnchorPoint.Right : HorizontalAnchorPoint.Left;
            }

        // Placements that are not inside placements, and alignments not listed above, fall back to
        // Center.
        return HorizontalAnchorPoint.Center;
    }
}
