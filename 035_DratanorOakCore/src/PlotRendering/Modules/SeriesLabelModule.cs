/*
 * Builds positioned data labels for bar and area series and adjusts where they sit on the plot.
 * Each public Create method maps every category's points to SeriesLabelData, which holds a label
 * element plus the bounds and fill of its point. ArrangeLabelsInStack then shifts colliding labels
 * sideways in alternating directions and styles them, and the per-category maps are merged into
 * one IPlotArrangeMap. Bar points with manual placement go through CreateManualMapElement; other
 * bar labels are anchored on the bar and clamped against the origin line. PushTotalLabels is a
 * separate pass over a finished map that moves total labels off the other labels.
 */
using Dratanor.Elements.Controls.Shapes;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering.Components;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Plotting.LabelPlacement;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Grunt.Chromatics;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

public static class SeriesLabelModule
{
    /// <summary>
    /// Used only by GetClusteredSeriesLabelAnchoring, where it is added to half the bar's extent so
    /// the anchor lands this far beyond the bar edge.
    /// </summary>
    private const double c_totalLabelMargin = 2; //adds space between bar and label

    // area

    public static IPlotArrangeMap CreateHorizontalAreaSeriesLabels(ValuePointContainerStacked<AreaPoint> valuePoints, ImmutableArray<AxisBreakVisual> axisBreak, IMatrixInfoProvider info)
    {
        // An empty category list returns the empty map before any area mapping is done.
        if (valuePoints.Categories.IsEmpty())
        {
            return PlotArrangeMap.Empty;
        }

        // Each category is arranged on its own, so collisions are resolved only among labels of
        // the same category before the maps are merged; the sideways shift is a quarter of the
        // point's width.
        return valuePoints.Categories
            .Select(x => AreaSeriesLabelModule.MapLabelsHorizontal(x, info))
            .Select(x => ArrangeLabelsInStack(x, r => new Vector(r.Width / 4, 0), axisBreak))
            .Aggregate(PlotArrangeMap.Empty, (a, b) => a.Merge(b));
    }

    // bar

    public static IPlotArrangeMap CreateHorizontalSeriesLabels(IValuePointContainer<BarPoint> valuePoints, double origoY, ImmutableArray<AxisBreakVisual> axisBreak)
    {
        // A colliding label shifts sideways by a quarter of its bar's width, e.g. 10 units for a
        // 40-unit-wide bar.
        return valuePoints.Categories
            .Select(x => x.Values.Select(v => MapPointHorizontal(v, origoY)))
            .Select(x => ArrangeLabelsInStack(x, r => new Vector(r.Width / 4, 0), axisBreak))
            .Aggregate(PlotArrangeMap.Empty, (a, b) => a.Merge(b));
    }

    public static IPlotArrangeMap CreateVerticalSeriesLabels(IValuePointContainer<BarPoint> valuePoints, double origoX, ImmutableArray<AxisBreakVisual> axisBreak)
    {
        // The origin passed here is compared against the labels' left and right edges inside
        // MapPointVertical; colliding labels shift by a quarter of the bar's height.
        return valuePoints.Categories
            .Select(x => x.Values.Select(v => MapPointVertical(v, origoX)))
            .Select(x => ArrangeLabelsInStack(x, r => new Vector(0, r.Height / 4), axisBreak))
            .Aggregate(PlotArrangeMap.Empty, (a, b) => a.Merge(b));
    }

    // area

    public static IPlotArrangeMap CreateVerticalSeriesLabels(ValuePointContainerStacked<AreaPoint> valuePoints, ImmutableArray<AxisBreakVisual> axisBreak, IMatrixInfoProvider info)
    {
        if (valuePoints.Categories.IsEmpty())
        {
            return PlotArrangeMap.Empty;
        }

        // Same flow as the horizontal area case, but shifts run along the vertical axis by a
        // quarter of the point's height.
        return valuePoints.Categories
            .Select(x => AreaSeriesLabelModule.MapLabelsVertical(x, info))
            .Select(x => ArrangeLabelsInStack(x, r => new Vector(0, r.Height / 4), axisBreak))
            .Aggregate(PlotArrangeMap.Empty, (a, b) => a.Merge(b));
    }

    public static IPlotArrangeMap CreateVerticalSeriesLabels(ValuePointContainerStacked<BarPoint> valuePoints, double origoY, ImmutableArray<AxisBreakVisual> axisBreak)
    {
        // Stacked bars use the same vertical mapping and arranging as the plain container
        // overload.
        return valuePoints.Categories
            .Select(x => x.Values.Select(v => MapPointVertical(v, origoY)))
            .Select(x => ArrangeLabelsInStack(x, r => new Vector(0, r.Height / 4), axisBreak))
            .Aggregate(PlotArrangeMap.Empty, (a, b) => a.Merge(b));
    }

    // clustered

    public static (Point, Vector) GetClusteredSeriesLabelAnchoring(this BarPoint dataPoint, ChartDirection chartDirection)
    {
        Point anchorPoint;
        Vector offsetVector;
        // For a horizontal direction the label goes along Vector.Up, flipped for negative values,
        // and zero counts as positive. Example: bar height 20 and a positive value put the anchor
        // 12 from the centre, which is 2 beyond the bar's edge.
        if (chartDirection == ChartDirection.Horizontal)
        {
            Rectangle bounds = dataPoint.Bounds;
            int direction = dataPoint.Value < 0 ? -1 : 1;
            offsetVector = Vector.Up * direction;
            anchorPoint = bounds.Center + offsetVector * (c_totalLabelMargin + dataPoint.Bounds.Height / 2);
        }
        else
        {
            Rectangle bounds = dataPoint.Bounds;
            int direction = dataPoint.Value < 0 ? -1 : 1;
            // Otherwise the offset runs along Vector.Right with the same sign rule and uses the
            // bar's width; the returned vector is the signed direction used to build the anchor.
            offsetVector = Vector.Right * direction;
            anchorPoint = bounds.Center + offsetVector * (c_totalLabelMargin + dataPoint.Bounds.Width / 2);
        }

        return (anchorPoint, offsetVector);
    }

    public static bool LabelIsVisible(double proportion, double stackMark, IValueAxis valueAxis, int categoryIndex, ICategoryAxis categoryAxis)
    {
        // The label spans the stacked segment from stackMark to stackMark + proportion, e.g. 0.3
        // and 0.2 give 0.3 to 0.5.
        var startStackMark = stackMark;
        var endStackMark = stackMark + proportion;

        ClippingLocation startClippingLocation = valueAxis.CalculateClippingLocation(startStackMark);
        ClippingLocation endClippingLocation = valueAxis.CalculateClippingLocation(endStackMark);

        // Only continuous category axes are checked for category range; other axis types skip this
        // test.
        if (categoryAxis is IContinuousCategoryAxis continuousCategoryAxis && !continuousCategoryAxis.CategoryIsInBounds(categoryIndex))
        {
            return false;
        }

        // Both ends must be unclipped: a non-None location at either end makes the combined flags
        // non-None and hides the label.
        return (startClippingLocation | endClippingLocation) == ClippingLocation.None;
    }

    // stacked

    public static IPlotArrangeMap PushTotalLabels(this IPlotArrangeMap arrangeMap, Vector pushDirection)
    {
        // Total labels are the non-manual label elements whose node path carries a
        // TotalLabelSyntaxAnnotation; the pairs are memoized because they are enumerated twice
        // below.
        var totalLabelsData = arrangeMap
            .OfType<LabelMapElement>()
            .Select(x => (x, x.Element.NodePath.GetClosestAnnotationOfType<TotalLabelSyntaxAnnotation>()))
            .Where(x => x is { Item2: not null, Item1.IsManual: false })
            .Memoize();

        HashSet<LabelMapElement> totalLabels = totalLabelsData
            .Select(x => x.Item1)
            .ToHashSet();

        // The collision offset is computed against arrangeMap as passed in, because the parameter
        // is reassigned only after Aggregate finishes; since total labels are excluded from the
        // collision test, moving one total label does not change how the others move.
        arrangeMap = totalLabelsData.Aggregate(arrangeMap, (a, totalLabel) => a.Replace(totalLabel.x, ReplaceTotalLabel(arrangeMap,totalLabel.x,totalLabels,totalLabel.Item2!,pushDirection )));
        
        return arrangeMap;
    }

    //methods

    private static PlotArrangeMap ArrangeLabelsInStack(IEnumerable<SeriesLabelData> labels, Func<Rectangle, Vector> generateOffset, ImmutableArray<AxisBreakVisual> axisBreak)
    {
        // dir is flipped before each use in offset, so successive shifted labels alternate sides:
        // the first moves by minus the generated vector, the second by plus, and so on.
        var dir = 1;

        Func<SeriesLabelData, LabelMapElement, LabelMapElement> offset = (p, l) => l.Offset((dir *= -1) * generateOffset(p.Bounds));

        // Points without a label are dropped here, so manual placements that produced null never
        // reach the map.
        ImmutableArray<(SeriesLabelData, LabelMapElement)> data = labels.Where(x => x.Label != null).Select(x => (x, x.Label)!).ToImmutableArray();

        var map = PlotArrangeMap.Create(data.Select(x => x.Item2).ExceptNulls());

        // First pass: a non-manual label is shifted only if it partly overlaps its own point and
        // its box collides in the map of unshifted labels.
        var toOffset = data.Where(x => x.Item2?.IsManual != true)
                                    .Where(x => !LabelHasRoom(x.Item1, x.Item2!))
                                    .Where(x => map.BoundingBoxCollides(x.Item2!))
                                    .Select(x => x.Item2!)
                                    .ToImmutableHashSet();

        // A trial map with those shifts applied, used only to find further collisions.
        map = data.Select(p => toOffset.Contains(p.Item2!) ? offset(p.Item1, p.Item2!) : p.Item2)
            .ExceptNulls()
            .Pipe(PlotArrangeMap.Create);

        // Second pass: any non-manual label whose original box still collides in the trial map is
        // added, whether or not it has room; the union keeps the first-pass choices.
        toOffset = data.Where(x => x.Item2?.IsManual != true)
                                    .Where(x => map.BoundingBoxCollides(x.Item2!))
                                    .Select(x => x.Item2!)
                                    .Pipe(l => toOffset.Union(l));

        // Reset so the final pass alternates starting from the same side as the first pass.
        dir = 1;
        
        // The final map shifts each chosen label from its original position, not from its trial
        // position, and then styles every label.
        map = data.Where(p => p.Item2 != null)
                .Select(p => p.Item2!.Pipe(l => toOffset.Contains(l) ? offset(p.Item1, l) : l).Pipe(l => StyleLabel(p.Item1, l, axisBreak)))
                .Pipe(PlotArrangeMap.Create);

        return map;
    }

    /// <summary>
    /// Resolves bounds and anchoring per manual placement kind; the absolute and relative kinds
    /// measure the label with unbounded size first.
    /// </summary>
    private static LabelMapElement CreateManualMapElement(ChartLabel chartLabel, Rectangle parentBounds, ILabelPlacementManual placement)
    {
        switch (placement)
        {
            case LabelPlacementManual absolute:
                {
                    Size labelSize = chartLabel.Element.Measure(Size.Infinite).DesiredSize;

                    Rectangle labelBounds = ManualPlacementModule.GetBoundsLabelPlacementManual(parentBounds, labelSize, absolute);
                    LabelMapElement labelMapElement = LabelMapElement.Create(chartLabel, labelBounds);

                    // For absolute placement the anchor comes from where the label's centre ended
                    // up relative to the parent's centre.
                    Point anchorPoint = LabelMapElementModule.CalculateGlobalAnchorPoint(parentBounds, labelMapElement.BoundingBox.Center - parentBounds.Center);
                    Point renderAnchorPoint = LabelMapElementModule.CalculateRenderAnchorPoint(labelMapElement.BoundingBox.Center, parentBounds);

                    LabelAnchoring anchoring = LabelAnchoring.Create(anchorPoint, labelMapElement.Bounds, true, renderAnchorPoint);

                    return labelMapElement.WithAnchoring(anchoring);
                }

            case LabelPlacementManualRelative relative:
                {
                    Size labelSize = chartLabel.Element.Measure(Size.Infinite).DesiredSize;

                    Rectangle labelBounds = parentBounds.GetStackedLabelBounds(relative, labelSize);
                    LabelMapElement labelMapElement = LabelMapElement.Create(chartLabel, labelBounds);

                    // Relative placement anchors from the placement's own offset rather than from
                    // the computed bounds.
                    Point anchorPoint = LabelMapElementModule.CalculateGlobalAnchorPoint(parentBounds, relative.Offset);
                    Point renderAnchorPoint = LabelMapElementModule.CalculateRenderAnchorPoint(labelMapElement.BoundingBox.Center, parentBounds);

                    LabelAnchoring anchoring = LabelAnchoring.Create(anchorPoint, labelMapElement.Bounds, true, renderAnchorPoint);

                    return labelMapElement.WithAnchoring(anchoring);
                }

            case LabelPlacementManualInner inner:
                {
                    Point topLeft = parentBounds.Point;

                    // Inner placement positions the label by fractions of the parent: XAcross 0.25
                    // on a 100-wide parent starting at X 10 gives 35. No anchoring is attached in
                    // this case.
                    var renderPointX = topLeft.X + inner.XAcross * parentBounds.Width;
                    var renderPointY = topLeft.Y + inner.YAcross * parentBounds.Height;

                    LabelMapElement labelMapElement = LabelMapElement.Create(chartLabel, new Point(renderPointX, renderPointY));

                    return labelMapElement;
                }

            default:
                // Other placement kinds yield no label; ArrangeLabelsInStack filters these out.
                return null;
        }
    }

    private static bool LabelHasRoom(SeriesLabelData data, LabelMapElement label)
    {
        // False only when the label partly overlaps the point; a label fully outside or fully
        // inside the point's bounds counts as having room.
        return (!data.Bounds.IntersectsWith(label.BoundingBox) || data.Bounds.Contains(label.BoundingBox));
    }

    private static SeriesLabelData MapPointHorizontal(BarPoint point, double origoY)
    {
        Rectangle bounds = point.Bounds;
        ChartLabel? chartLabel = point.Label;
        double? value = point.Value;
        LabelMapElement? labelMapElement = null;

        if (chartLabel?.LabelPlacement is ILabelPlacementManual placement)
        {
            labelMapElement = CreateManualMapElement(chartLabel, bounds, placement);
        }
        else if (chartLabel != null)
        {
            // The label is centred horizontally on the bar, and its vertical anchor depends on the
            // placement and the sign of the value.
            labelMapElement = chartLabel.CreateLabelPoint(bounds, HorizontalAnchorPoint.Center, LabelHorizontalComponent.ToVerticalAnchorPoint(chartLabel.LabelPlacement, value));

            // Only a label taller than its bar is re-centred and clamped.
            if (labelMapElement != null && labelMapElement.Bounds.Height > bounds.Height)
            {
                labelMapElement = labelMapElement.Offset(new Vector(0, bounds.CenterY - labelMapElement.Bounds.CenterY));
                
                // Example: bar 90..100, origoY 100, label height 20 re-centred to 85..105. A value
                // of 5 gives bottom 105 > 100 and top 85 ≤ 100, so the label shifts by −5 to
                // 80..100. A zero or null value matches neither branch.
                if (value > 0 && labelMapElement.Bounds.Bottom > origoY && labelMapElement.Bounds.Top.IsLessThanOrCloseTo(origoY))
                {
                    labelMapElement = labelMapElement.Offset(new Vector(0, origoY - labelMapElement.Bounds.Bottom));
                }
                else if (value < 0 && labelMapElement.Bounds.Top < origoY && labelMapElement.Bounds.Bottom.IsGreaterThanOrCloseTo(origoY))
                {
                    // Negative values mirror this by moving the top edge onto origoY.
                    labelMapElement = labelMapElement.Offset(new Vector(0, origoY - labelMapElement.Bounds.Top));
                }
            }
        }

        return new SeriesLabelData(labelMapElement, bounds, point.Style.Fill);
    }

    private static SeriesLabelData MapPointVertical(BarPoint point, double origoY)
    {
        Rectangle bounds = point.Bounds;
        ChartLabel? chartLabel = point.Label;
        double? value = point.Value;
        LabelMapElement? labelMapElement = null;

        if (chartLabel is { LabelPlacement: ILabelPlacementManual placement })
        {
            labelMapElement = CreateManualMapElement(chartLabel, bounds, placement);
        }
        else if (chartLabel != null)
        {
            // Mirrors MapPointHorizontal using widths: the label is centred vertically, and its
            // horizontal anchor comes from the placement and the sign of the value.
            labelMapElement = chartLabel.CreateLabelPoint(bounds, LabelVerticalComponent.ToHorizontalAnchorPoint(chartLabel.LabelPlacement, value), VerticalAnchorPoint.Middle);

            if (labelMapElement != null && labelMapElement.Bounds.Width > bounds.Width)
            {
                labelMapElement = labelMapElement.Offset(new Vector(bounds.CenterX - labelMapElement.Bounds.CenterX, 0));

                // Unlike the horizontal case, zero takes the non-negative branch, and the origin
                // is compared to left and right edges. Example: bar 0..10, origin 0, label width
                // 20 re-centred to −5..15; a value of 3 shifts it by +5 to 0..20.
                if (value >= 0 && labelMapElement.Bounds.Left < origoY && labelMapElement.Bounds.Right.IsGreaterThanOrCloseTo(origoY))
                {
                    labelMapElement = labelMapElement.Offset(new Vector(origoY - labelMapElement.Bounds.Left, 0));
                }
                else if (value < 0 && labelMapElement.Bounds.Right > origoY && labelMapElement.Bounds.Left.IsLessThanOrCloseTo(origoY))
                {
                    // For negative values the right edge is moved onto the origin.
                    labelMapElement = labelMapElement.Offset(new Vector(origoY - labelMapElement.Bounds.Right, 0));
                }
            }
        }

        return new SeriesLabelData(labelMapElement, bounds, point.Style.Fill);
    }

    private static LabelMapElement ReplaceTotalLabel(IPlotArrangeMap arrangeMap, LabelMapElement totalLabel, HashSet<LabelMapElement> totalLabels, TotalLabelSyntaxAnnotation annotation, Vector pushDirection)
    {
        // Negative totals are pushed in the opposite direction.
        if (annotation.Type == TotalLabelType.Negative)
        {
            pushDirection *= -1;
        }

        // Only non-total labels count as obstacles, so total labels can still overlap one another.
        Vector offset = arrangeMap.OffsetToAvoidCollisions(pushDirection, other => other is LabelMapElement label && !totalLabels.Contains(label), totalLabel.Bounds);

        return totalLabel.Offset(offset);
    }

    private static LabelMapElement StyleLabel(SeriesLabelData data, LabelMapElement label, ImmutableArray<AxisBreakVisual> axisBreak)
    {
        // True when the label's child is a RoundedRectangleShape whose background colour is not
        // fully transparent; such labels keep their own background unchanged.
        var fillIsTransparent = label.Element.Child is RoundedRectangleShape { BackgroundBrush.BackgroundColor.IsFullyTransparent: false };

        if (fillIsTransparent)
        {
            return label;
        }
        var labelHasRoom = LabelHasRoom(data, label);
        var isLabelHasRoomAndOnSegmentText = labelHasRoom && axisBreak.IsEmpty;

        // With a solid fill, a label that has room is left as is when there are no axis breaks;
        // otherwise it gets the point's fill colour as its background. Fills that are not
        // SolidColorBrush give the label a white background.
        return data.BackgroundBrush is SolidColorBrush brush
            ? (isLabelHasRoomAndOnSegmentText?  label : label.InjectBackgroundFill(brush.Color))
            : label.InjectBackgroundFill(Colors.White);
    }
}
