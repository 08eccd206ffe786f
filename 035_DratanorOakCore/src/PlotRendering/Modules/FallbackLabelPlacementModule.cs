/*
 * Maps a label placement to the other placements to try in its place. The switch matches on the
 * placement's type and its Alignment: full-series and series-outside placements swap near and far,
 * while axis title placements switch to the opposite end with the same inner or outer alignment
 * and then add the outside middle placement. A known type whose alignment matches no case throws
 * InvalidOperationException. Any other placement type gets an empty array.
 */
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Plotting.LabelPlacement;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

/// <summary>
/// Provides module methods for dealing with fallback label placement.
/// </summary>
public static class FallbackLabelPlacementModule
{
    /// <summary>
    /// Gets the fallback <see cref="ILabelPlacement"/> for a specified <see cref="ILabelPlacement"/>.
    /// </summary>
    /// <param name="placement">The <see cref="ILabelPlacement"/> for which the fallback <see cref="ILabelPlacement"/>s should be returned.</param>
    /// <returns>An array of <see cref="ILabelPlacement"/>s.</returns>
    /// <exception cref="System.InvalidOperationException">Thrown if the alignment of the provided <see cref="ILabelPlacement"/> is not known.</exception>
    public static ILabelPlacement[]? GetFallbackPlacements(ILabelPlacement placement)
    {
        // Cases are tested in order, so each property pattern on Alignment must stay above the
        // bare type cases at the end, which would otherwise catch every instance of those types.
        switch (placement)
        {
            // A near full-series placement falls back to the shared far instance, and the next
            // case does the reverse.
            case LabelPlacementFullSeriesManualRelative { Alignment: LabelSeriesOutsideAlignment.Near }:
                return
                [
                    LabelPlacementFullSeriesManualRelative.Far,
                ];
            case LabelPlacementFullSeriesManualRelative { Alignment: LabelSeriesOutsideAlignment.Far }:
                return
                [
                    LabelPlacementFullSeriesManualRelative.Near,
                ];
            // The alignment is carried over to the opposite end, so Far Inner becomes Near Inner,
            // with the outside middle placement listed second.
            case AxisTitleLabelPlacementFar { Alignment: TitleFarLabelAlignment.Inner }:
                return
                [
                    new AxisTitleLabelPlacementNear(TitleNearLabelAlignment.Inner),
                    AxisTitleLabelPlacementOutside.Middle,
                ];
            case AxisTitleLabelPlacementFar { Alignment: TitleFarLabelAlignment.Outer }:
                return
                [
                    new AxisTitleLabelPlacementNear(TitleNearLabelAlignment.Outer),
                    AxisTitleLabelPlacementOutside.Middle,
                ];
            case AxisTitleLabelPlacementNear { Alignment: TitleNearLabelAlignment.Inner }:
                return
                [
                    new AxisTitleLabelPlacementFar(TitleFarLabelAlignment.Inner),
                    AxisTitleLabelPlacementOutside.Middle,
                ];
            case AxisTitleLabelPlacementNear { Alignment: TitleNearLabelAlignment.Outer }:
                return
                [
                    new AxisTitleLabelPlacementFar(TitleFarLabelAlignment.Outer),
                    AxisTitleLabelPlacementOutside.Middle,
                ];
            // Series-outside placements swap near and far in the same way as full-series ones.
            case LabelPlacementSeriesOutside { Alignment: LabelSeriesOutsideAlignment.Near }:
                return
                [
                    LabelPlacementSeriesOutside.Far,
                ];
            case LabelPlacementSeriesOutside { Alignment: LabelSeriesOutsideAlignment.Far }:
                return
                [
                    LabelPlacementSeriesOutside.Near,
                ];
            // Reached only when one of these four types carries an alignment value that none of
            // the cases above match.
            case LabelPlacementFullSeriesManualRelative:
            case AxisTitleLabelPlacementFar:
            case AxisTitleLabelPlacementNear:
            case LabelPlacementSeriesOutside:
                throw new InvalidOperationException();
        }

        // Other placement types, and a null placement since type patterns never match null, get an
        // empty array rather than null.
        return new ILabelPlacement[0];
    }
}
