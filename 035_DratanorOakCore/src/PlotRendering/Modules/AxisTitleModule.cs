/*
 * Computes how much room an axis title needs and where its label sits relative to the axis on the
 * chart's arrange map. MeasureAxisTitle hands spacing to the title's own placement object.
 * TryCreateAxisTitleMapElement measures the title at unlimited size and turns its placement into
 * bounds through TryCreateAxisBounds. TryCreateAxisBounds picks one of the three GetParams helpers
 * by placement type to get an anchor rectangle and anchor points, then resolves the final
 * rectangle with LabelMapElementModule.CalculateBounds. If those bounds collide with something
 * already on the map, fallback placements are tried in order.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Plotting.LabelPlacement;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

public static class AxisTitleModule {
    public static SpacingData MeasureAxisTitle(this ChartLabel? axisTitle, Position axisPosition, double margin) {
        // A null title, or a placement that does not implement IAxisTitleLabelPlacement, reserves
        // no space and yields SpacingData.Empty.
        if (axisTitle?.LabelPlacement is not IAxisTitleLabelPlacement axisTitleLabelPlacement) return SpacingData.Empty;
        return axisTitleLabelPlacement.MeasureTitleSpacing(axisPosition, axisTitle, margin);
    }

    /// <summary>
    /// Returns null when the axis has no title, when the title is already on the map, or when its
    /// placement is not a Far, Near or Outside axis-title placement.
    /// </summary>
    public static LabelMapElement? TryCreateAxisTitleMapElement(IPlotArrangeMap arrangeMap, IAxisMapElement axis) {
        if (axis.AxisTitle is not {} axisTitle) return null;
        // Matching by node path keeps a repeated call for the same axis from adding a second label
        // element.
        if (arrangeMap.OfType<LabelMapElement>().Where(x => x.NodePath.NodePathIsSame(axisTitle.Element.NodePath)).Any()) return null;

        // Measuring against Size.Infinite gives the title's natural, unwrapped size, which every
        // candidate placement below reuses.
        var desiredSize = axisTitle.Element.Measure(Size.Infinite).DesiredSize;
        
        if (TryCreateAxisBounds(axisTitle.LabelPlacement, axis, desiredSize) is not {} bounds) return null;

        // Fallbacks are consulted only when the primary bounds collide; otherwise the primary
        // placement is used as given.
        if (arrangeMap.BoundingBoxCollides(bounds)) {
            var fallbackPlacements = FallbackLabelPlacementModule.GetFallbackPlacements(axisTitle.LabelPlacement);
            
            // The first fallback whose bounds resolve and do not collide wins, and the title is
            // rebuilt with that placement so it matches the bounds. Fallbacks that resolve to null
            // are skipped.
            foreach (var fallbackPlacement in fallbackPlacements) {
                if (TryCreateAxisBounds(fallbackPlacement, axis, desiredSize) is not {} fallbackBounds) continue;
                if (!arrangeMap.BoundingBoxCollides(fallbackBounds)) {
                    return LabelMapElement.Create(axisTitle.WithLabelPlacement(fallbackPlacement), fallbackBounds);
                }
            }
        }
        
        // Reached both when there was no collision and when every fallback also failed, so the
        // result can still overlap other elements.
        return LabelMapElement.Create(axisTitle, bounds);
    }

    /// <summary>
    /// Positions for a title at the far end of the axis. Most cases return a zero-size rectangle at
    /// a single point plus anchors, offset by 2 or 6 units from the plot edge. Example: a bottom
    /// axis with an inner alignment, Right = 100, Top = 200 and LineThickness = 2 gives the point
    /// (106, 205), anchored Left/Top. That point is 6 right of the plot and 1 + 4 below its top.
    /// </summary>
    private static (Rectangle bounds, HorizontalAnchorPoint hap, VerticalAnchorPoint vap) GetParamsFar(IAxisMapElement axis, TitleFarLabelAlignment alignment) {
        var plotArea = axis.Bounds;
        var lineThickness = axis.LineThickness;
        
        // Any position other than Right, Bottom or Top, presumably the left axis, falls into the
        // discard arms. Its non-outer case spans the full plot width.
        return axis.Position switch {
            Position.Right when alignment == TitleFarLabelAlignment.Outer => (new Rectangle(plotArea.Left, plotArea.Top - 2, 0, 0), HorizontalAnchorPoint.Center, VerticalAnchorPoint.Bottom),
            Position.Right => (new Rectangle(plotArea.Right, plotArea.Top - 2, 0, 0), HorizontalAnchorPoint.Right, VerticalAnchorPoint.Bottom),
            Position.Bottom when alignment == TitleFarLabelAlignment.Outer => (new Rectangle(plotArea.Right + 6, plotArea.Top + lineThickness / 2, 0, 0), HorizontalAnchorPoint.Left, VerticalAnchorPoint.Middle),
            Position.Bottom => (new Rectangle(plotArea.Right + 6, plotArea.Top + lineThickness / 2 + 4, 0, 0), HorizontalAnchorPoint.Left, VerticalAnchorPoint.Top),
            Position.Top when alignment == TitleFarLabelAlignment.Outer => (new Rectangle(plotArea.Right + 6, plotArea.Bottom - lineThickness / 2, 0, 0), HorizontalAnchorPoint.Left, VerticalAnchorPoint.Middle),
            Position.Top => (new Rectangle(plotArea.Right + 6, plotArea.Bottom - lineThickness / 2 - 4, 0, 0), HorizontalAnchorPoint.Left, VerticalAnchorPoint.Bottom),
            _ when alignment == TitleFarLabelAlignment.Outer => (new Rectangle(plotArea.Right, plotArea.Top - 2, 0, 0), HorizontalAnchorPoint.Center, VerticalAnchorPoint.Bottom),
            _ => (new Rectangle(plotArea.Left, plotArea.Top - 2, plotArea.Width, 0), HorizontalAnchorPoint.Left, VerticalAnchorPoint.Bottom),
        };
    }
    
    /// <summary>
    /// Mirrors GetParamsFar at the near end. Offsets go to the left (−6) or below (+2), and
    /// horizontal anchors flip to Right so the text extends away from the axis.
    /// </summary>
    private static (Rectangle bounds, HorizontalAnchorPoint hap, VerticalAnchorPoint vap) GetParamsNear(IAxisMapElement axis, TitleNearLabelAlignment alignment) {
        var plotArea = axis.Bounds;
        var lineThickness = axis.LineThickness;
        
        return axis.Position switch {
            Position.Right when alignment == TitleNearLabelAlignment.Outer => (new Rectangle(plotArea.Left, plotArea.Bottom + 2, 0, 0), HorizontalAnchorPoint.Center, VerticalAnchorPoint.Top),
            Position.Right => (new Rectangle(plotArea.Right, plotArea.Bottom + 2, 0, 0), HorizontalAnchorPoint.Right, VerticalAnchorPoint.Top),
            Position.Bottom when alignment == TitleNearLabelAlignment.Outer => (new Rectangle(plotArea.Left - 6, plotArea.Top + lineThickness / 2, 0, 0), HorizontalAnchorPoint.Right, VerticalAnchorPoint.Middle),
            Position.Bottom => (new Rectangle(plotArea.Left - 6, plotArea.Top + lineThickness / 2 + 4, 0, 0), HorizontalAnchorPoint.Right, VerticalAnchorPoint.Top),
            Position.Top when alignment == TitleNearLabelAlignment.Outer => (new Rectangle(plotArea.Left - 6, plotArea.Bottom - lineThickness / 2, 0, 0), HorizontalAnchorPoint.Right, VerticalAnchorPoint.Middle),
            Position.Top => (new Rectangle(plotArea.Left - 6, plotArea.Bottom - lineThickness / 2 - 4, 0, 0), HorizontalAnchorPoint.Right, VerticalAnchorPoint.Bottom),
            _ when alignment == TitleNearLabelAlignment.Outer => (new Rectangle(plotArea.Right, plotArea.Bottom + 2, 0, 0), HorizontalAnchorPoint.Center, VerticalAnchorPoint.Top),
            _ => (new Rectangle(plotArea.Left, plotArea.Bottom + 2, plotArea.Width, 0), HorizontalAnchorPoint.Left, VerticalAnchorPoint.Top)
        };
    }
    
    /// <summary>
    /// Places the title beside the axis outside the plot, 6 units beyond the edge. Alignment picks
    /// the start, end or middle. The middle cases carry the full width or height so the centre
    /// anchor has a span to centre on.
    /// </summary>
    private static (Rectangle bounds, HorizontalAnchorPoint hap, VerticalAnchorPoint vap) GetParamsOutside(IAxisMapElement axis, TitleOutsideLabelAlignment alignment) {
        var plotArea = axis.Bounds;

        return axis.Position switch {
            Position.Right => alignment switch {
                TitleOutsideLabelAlignment.Near => (new Rectangle(plotArea.Right + 6, plotArea.Bottom, 0, 0), HorizontalAnchorPoint.Left, VerticalAnchorPoint.Bottom),
                TitleOutsideLabelAlignment.Far => (new Rectangle(plotArea.Right + 6, plotArea.Top, 0, 0), HorizontalAnchorPoint.Left, VerticalAnchorPoint.Top),
                _ => (new Rectangle(plotArea.Right + 6, plotArea.Top, 0, plotArea.Height), HorizontalAnchorPoint.Left, VerticalAnchorPoint.Middle)
            },
            Position.Bottom => alignment switch {
                TitleOutsideLabelAlignment.Near => (new Rectangle(plotArea.Left, plotArea.Bottom + 6, plotArea.Width, 0), HorizontalAnchorPoint.Left, VerticalAnchorPoint.Top),
                TitleOutsideLabelAlignment.Far => (new Rectangle(plotArea.Left, plotArea.Bottom + 6, plotArea.Width, 0), HorizontalAnchorPoint.Right, VerticalAnchorPoint.Top),
                _ => (new Rectangle(plotArea.Left, plotArea.Bottom + 6, plotArea.Width, 0), HorizontalAnchorPoint.Center, VerticalAnchorPoint.Top)
            },
            Position.Top => alignment switch {
                TitleOutsideLabelAlignment.Near => (new Rectangle(plotArea.Left, plotArea.Top - 6, plotArea.Width, 0), HorizontalAnchorPoint.Left, VerticalAnchorPoint.Bottom),
                TitleOutsideLabelAlignment.Far => (new Rectangle(plotArea.Left, plotArea.Top - 6, plotArea.Width, 0), HorizontalAnchorPoint.Right, VerticalAnchorPoint.Bottom),
                _ => (new Rectangle(plotArea.Left, plotArea.Top - 6, plotArea.Width, 0), HorizontalAnchorPoint.Center, VerticalAnchorPoint.Bottom)
            },
            _ => alignment switch {
                TitleOutsideLabelAlignment.Near => (new Rectangle(plotArea.Left - 6, plotArea.Bottom, 0, 0), HorizontalAnchorPoint.Right, VerticalAnchorPoint.Bottom),
                TitleOutsideLabelAlignment.Far => (new Rectangle(plotArea.Left - 6, plotArea.Top, 0, 0), HorizontalAnchorPoint.Right, VerticalAnchorPoint.Top),
                _ => (new Rectangle(plotArea.Left - 6, plotArea.Top, 0, plotArea.Height), HorizontalAnchorPoint.Right, VerticalAnchorPoint.Middle)
            }
        };
    }

    /// <summary>
    /// Shared by the primary placement and each fallback. A null result means the placement type is
    /// not one of the three axis-title kinds.
    /// </summary>
    public static Rectangle? TryCreateAxisBounds(ILabelPlacement placement, IAxisMapElement axisElement, Size size) {
        (Rectangle bounds, HorizontalAnchorPoint hap, VerticalAnchorPoint vap)? parameters = placement switch {
            AxisTitleLabelPlacementFar {} featurePlacement => GetParamsFar(axisElement, featurePlacement.Alignment),
            AxisTitleLabelPlacementNear {} featurePlacement => GetParamsNear(axisElement, featurePlacement.Alignment),
            AxisTitleLabelPlacementOutside {} featurePlacement => GetParamsOutside(axisElement, featurePlacement.Alignment),
            _ => null
        };

        if (parameters is not {} value) return null;
        var (bounds, hap, vap) = value;

        // No extra margin is applied. How overflow is handled depends on the placement, via
        // GetOverflowStrategy.
        return LabelMapElementModule.CalculateBounds(size, bounds, hap, vap, Thickness.Zero, LabelMapElementModule.GetOverflowStrategy(placement));
    }
}
