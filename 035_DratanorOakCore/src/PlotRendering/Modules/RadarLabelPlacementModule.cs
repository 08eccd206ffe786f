using System;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.Plotting.LabelPlacement;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

/// <summary>
/// Converts manual radar label placements to label centre positions and back.
/// </summary>
public static class RadarLabelPlacementModule
{
    #region Public

    /// <summary>
    /// Calculates the final label centre from its public anchor placement.
    /// </summary>
    /// <param name="anchor">The immutable anchor geometry.</param>
    /// <param name="placement">The stored manual placement.</param>
    /// <returns>The final label centre position.</returns>
    public static Point Forward(RadarLabelAnchorMapElement anchor, LabelPlacementManualRadar placement)
    {
        if (anchor == null) throw new ArgumentNullException(nameof(anchor));
        if (placement == null) throw new ArgumentNullException(nameof(placement));

        // The sum is clamped at zero so a large negative radial offset parks the label on the
        // centre instead of flipping it to the opposite side of the spoke.
        var radialOffset = Math.Max(0.0, anchor.DisplayRadius + placement.RadialOffset);
        var offsetDirection = anchor.SpokeDirection.Rotate(placement.AngleDeltaDegrees);
        return anchor.Center + offsetDirection * radialOffset;
    }

    /// <summary>
    /// Derives a manual radar placement for a label centre relative to its anchor.
    /// </summary>
    /// <param name="anchor">The immutable anchor geometry.</param>
    /// <param name="labelCenter">The desired label centre.</param>
    /// <returns>The relative radar placement.</returns>
    public static LabelPlacementManualRadar Inverse(RadarLabelAnchorMapElement anchor, Point labelCenter)
    {
        if (anchor == null) throw new ArgumentNullException(nameof(anchor));

        var offset = labelCenter - anchor.Center;
        var distance = offset.Length();
        // A label sitting on the centre has no direction, so the angle is taken as zero rather
        // than measured from a zero-length vector.
        var angleDelta = distance.IsCloseTo(0.0) ? 0.0 : Vector.DegreesBetween(offset, anchor.SpokeDirection);
        // This is left unclamped, so a label placed inside the display radius yields a negative
        // offset, which Forward accepts as long as the total stays non-negative.
        var radialOffset = distance - anchor.DisplayRadius;
        return new LabelPlacementManualRadar(angleDelta, radialOffset);
    }

    #endregion Public
}
