using System;
using System.Linq;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// The level difference of a horizontal (column) chart: the mirror of <see cref="LevelDifferenceVerticalComponent"/>.
/// The value axis runs vertically, so the track is a vertical line beside the columns, from the level of one category
/// to that of the other, joined to the data by dashed guides.
/// </summary>
public sealed class LevelDifferenceHorizontalComponent(
LevelDifferenceHorizontalComponent.IComponentAdapter adapter)
    : IAuxiliaryComponentHorizontal<LevelDifferenceAuxiliary>
{
    public interface IComponentAdapter
    {
        public HorizontalInfo? CalculateHorizontalPosition(LevelDifferenceAuxiliary auxiliary, PlotArrangePackage plotPackage,
            PlotVectorArrangePackage vectorPackage, IPlotArrangeMap plotArrangeMap);
    }

    private readonly LevelDifferenceHorizontalComponent.IComponentAdapter _adapter = adapter;

    /// <summary>
    /// Each factory wraps the chart's point container in the adapter that knows how to read anchors
    /// from that kind of point.
    /// </summary>
    public static LevelDifferenceHorizontalComponent FromAreaPoint(IValuePointContainer<AreaPoint> valuePoints) =>
        new(new LocationPointChartAdapter<AreaPoint>(valuePoints, x => x.Location));

    public static LevelDifferenceHorizontalComponent FromLinePoint(IValuePointContainer<LinePoint> valuePoints) =>
        new(new LocationPointChartAdapter<LinePoint>(valuePoints, x => x.Location));

    public static LevelDifferenceHorizontalComponent FromBarPoint(IValuePointContainer<BarPoint> valuePoints) =>
        new(new BarPointChartAdapter(valuePoints));

    private const double c_collisionMargin = 5d;

    private const double c_labelAdjustmentMargin = 4d;

    public sealed record HorizontalInfo(Point Start, Point End, HorizontalPlacementInfo Placement);

    private static HorizontalPlacementInfo AdjustPlacementForCollisions(LevelDifferenceAuxiliary auxiliary,
        HorizontalPlacementInfo placement, double yFrom, double yTo, IPlotArrangeMap arrangeMap)
    {
        // A track placed after a category sits between columns and is never moved.
        if (placement.Anchor is HorizontalAnchorPoint.Center)
        {
            return placement;
        }

        var bounds = CalculateTrackBounds(auxiliary, placement, yFrom, yTo);

        // A track anchored at the right, left of the first column, is pushed further left. Any
        // other anchor that reaches here is pushed right.
        var direction = placement.Anchor is HorizontalAnchorPoint.Right ? Vector.Left : Vector.Right;

        var offset =
            arrangeMap.OffsetToAvoidCollisions(direction, LevelDifferenceModule.OffsetFilter, bounds);

        // Tiny offsets are ignored so that the same placement instance is returned when nothing
        // needs to move.
        if (offset.X.IsCloseTo(0d))
        {
            return placement;
        }

        return placement with { X = placement.X + offset.X };
    }

    /// <summary>
    /// The track's box with its arrow heads and label, widened by the collision margin.
    /// </summary>
    private static Rectangle CalculateTrackBounds(LevelDifferenceAuxiliary auxiliary, HorizontalPlacementInfo placement,
        double yFrom, double yTo)
    {
        var thickness = auxiliary.LineThickness;
        var halfArrowBase = ArrowModule.CalculateHalfArrowBase(thickness);
        var arrowHeadLength = ArrowModule.CalculateArrowHeadLength(thickness);

        var start = new Point(placement.X, yFrom);
        var end = new Point(placement.X, yTo);

        // The line box is widened vertically by the half arrow base on each end, so arrow heads
        // are included in collision checks.
        var bounds = Rectangle.From([start, end])
            .Inflate(new Size(0, halfArrowBase));

        if (auxiliary.Label is not null)
        {
            bounds = bounds.SurroundingRectangle(CalculateLabelBounds(auxiliary.Label, start, end, placement, arrowHeadLength));
        }

        return bounds.Inflate(new Size(c_collisionMargin, 0));
    }

    private static HorizontalPlacementInfo CalculatePlacementOrigin(LevelDifferenceAuxiliary auxiliary,
        IMatrixInfoProvider info)
    {
        // Smart placement starts flush with the plot columns and relies on the collision shift.
        // Otherwise the track starts 15 units outside the first or last column.
        var margin = auxiliary.UseSmartPlacement ? 0 : 15;

        switch (auxiliary.Placement)
        {
            // Near places the track left of column 0 and anchors at its right. Far, and any
            // placement not matched above, goes right of the last column and anchors at its left.
            case StandardLevelDifferencePlacementUI { IsNear: true }:
                return new HorizontalPlacementInfo(info.GetColumnLeft(0) - margin, HorizontalAnchorPoint.Right);

            // The track sits at the right edge of the chosen category column, anchored in the
            // centre.
            case AfterCategoryLevelDifferencePlacementUI afterSlotPlacement:
                return new HorizontalPlacementInfo(info.GetColumnRight(afterSlotPlacement.CategoryIndex), HorizontalAnchorPoint.Center);

            default:
                return new HorizontalPlacementInfo(info.GetColumnRight(info.ColumnCount - 1) + margin,
                    HorizontalAnchorPoint.Left);
        }
    }

    /// <summary>
    /// Reserves room outside the plot for Near (first field) or Far (third field): the larger of
    /// the half arrow base and half the label width. Other placements reserve nothing.
    /// </summary>
    public static SpacingData Measure(LevelDifferenceAuxiliary auxiliary)
    {
        var size = auxiliary.Label?.Size ?? Size.Empty;

        var halfArrowBase = ArrowModule.CalculateHalfArrowBase(auxiliary.LineThickness);

        if (auxiliary.Placement == StandardLevelDifferencePlacementUI.Near)
        {
            return new SpacingData(Math.Max(halfArrowBase, size.Width / 2), 0, 0, 0);
        }

        if (auxiliary.Placement == StandardLevelDifferencePlacementUI.Far)
        {
            return new SpacingData(0, 0, Math.Max(halfArrowBase, size.Width / 2), 0);
        }

        return SpacingData.Empty;
    }

    public SpacingData CalculateSpacing(LevelDifferenceAuxiliary auxiliary, PlotVectorHorizontal vector, IValueAxis axis)
    {
        return SpacingData.Empty;
    }

    public IPlotArrangeMap Arrange(LevelDifferenceAuxiliary auxiliary, PlotArrangePackage plotPackage,
        PlotVectorArrangePackage vectorPackage, IPlotArrangeMap arrangeMap)
    {
        var horizontalInfo = _adapter.CalculateHorizontalPosition(auxiliary, plotPackage, vectorPackage, arrangeMap);

        // The adapter returns null when an anchor cannot be resolved, and the map is then returned
        // unchanged with no elements added.
        if (horizontalInfo is null || vectorPackage.Space is not ICategoricalPlotSpace)
        {
            return arrangeMap;
        }

        var (start, end, (x, _)) = horizontalInfo;

        var pattern =
            new Line(dash: 6, distance: 2);

        // Dashed guide lines join the data anchors to the track at the placement X.
        var connectorLinesElement = new ConnectorLinesMapElement(start, end,
            zOrder: auxiliary.ZOrder, pattern, thickness: .25,
            color: auxiliary.GuideLineColor, placement: x, orientation: Orientation.Horizontal);

        arrangeMap = arrangeMap.Add(connectorLinesElement);

        var lineElement = new LevelDifferenceTrackMapElement(start, end, auxiliary.ZOrder,
            auxiliary.LineColor, auxiliary.LineThickness,
            horizontalInfo.Placement) { NodePath = auxiliary.Path };

        arrangeMap = arrangeMap.Add(lineElement);

        var halfBase = ArrowModule.CalculateHalfArrowBase(auxiliary.LineThickness);
        var arrowHeadLength = ArrowModule.CalculateArrowHeadLength(auxiliary.LineThickness);

        // The root box covers only the track band, half an arrow base left and right of the
        // placement X.
        var boundingBox = Rectangle.From([new Point(x, start.Y), new Point(x, end.Y)])
            .Inflate(new Size(halfBase, 0d));

        arrangeMap = arrangeMap.Add(new AuxiliaryRootMapElement(boundingBox, auxiliary));

        if (auxiliary.Label is { } label)
        {
            arrangeMap = arrangeMap.Add(LabelMapElement.Create(label, CalculateLabelBounds(label, start, end, horizontalInfo.Placement, arrowHeadLength)));
        }

        Span<Point> extremes = [start, end];

        // The track box also grows to cover the data anchor points, so it spans from the columns
        // or points to the track.
        var trackBoundingBox = boundingBox.SurroundPoints(extremes);

        arrangeMap = arrangeMap.Add(new LevelDifferenceMapElement(
            auxiliary,
            trackBoundingBox,
            vectorPackage.Space.Bounds,
            start,
            end,
            horizontalInfo.Placement));

        return arrangeMap;
    }

    private static Rectangle CalculateLabelBounds(ChartLabel label, Point start, Point end,
        HorizontalPlacementInfo placement, double arrowHeadLength)
    {
        var labelSize = label.Size;
        var lineSize = Math.Abs(start.Y - end.Y);
        var availableLineSpace = lineSize - arrowHeadLength;
        var centerY = Math.Min(start.Y, end.Y) + (lineSize / 2);

        // The label does not fit on the line with its margin. It then moves off the line: right of
        // it for Left, left of it for Right, or above the upper end for Center.
        var position = labelSize.Height + c_labelAdjustmentMargin > availableLineSpace
            ? placement.Anchor switch
            {
                HorizontalAnchorPoint.Left => new Point(
                    placement.X + (labelSize.Width / 2) + c_labelAdjustmentMargin + (arrowHeadLength / 2), centerY),
                HorizontalAnchorPoint.Right => new Point(
                    placement.X - ((labelSize.Width / 2) + c_labelAdjustmentMargin + (arrowHeadLength / 2)), centerY),
                HorizontalAnchorPoint.Center => new Point(
                    placement.X, Math.Min(start.Y, end.Y) - (labelSize.Height / 2) - c_labelAdjustmentMargin),
                _ => throw new NotSupportedException($"Unsupported anchor point: {placement.Anchor}")
            }
            : new Point(placement.X, centerY);

        return Rectangle.CenteredOn(position, labelSize);
    }

    /// <summary>
    /// The value position of a category's level, on the value axis.
    /// </summary>
    private static double? GetAnchorPointY(IInteractionTargetUI target, PlotVectorArrangePackage vectorPackage, bool discardClipped)
    {
        if (target is not ICategoryTargetUI categoryTarget)
        {
            return null;
        }

        if (vectorPackage.Space is not ICategoricalPlotSpace space)
        {
            return null;
        }

        if (vectorPackage.PlotVector is not ICategoricalPlotVector vector)
        {
            return null;
        }

        var category = vector.Categories.FirstOrDefault(c => c.Index == categoryTarget.CategoryIndex);

        if (category is null)
        {
            return null;
        }

        var value = LevelDifferenceModule.GetDataValueCoerced(categoryTarget, category, space.ValueAxis,
            vector.PlotKind);

        // Values clipped by the value axis discard the marker for columns, so no track is drawn to
        // a clipped column.
        if (discardClipped && space.ValueAxis.CalculateClippingLocation(value) is not ClippingLocation.None)
        {
            return null;
        }

        return space.ValueUnclippedPosition(value);
    }

    /// <summary>
    /// The point of the target's series within its category, or the category's first point for a category-only
    /// target; null if either is missing.
    /// </summary>
    private static TPoint? FindPoint<TPoint>(IValuePointContainer<TPoint> valuePoints, IInteractionTargetUI target)
        where TPoint : class, IValuePoint
    {
        var values = target switch
        {
            AtSegmentUI segmentTarget => valuePoints.Categories.FirstOrDefault(c => c.CategoryIndex == segmentTarget.CategoryIndex)?
                .Values.Where(x => x.SeriesIndex == segmentTarget.SeriesIndex),
            ICategoryTargetUI categoryTarget => valuePoints.Categories.FirstOrDefault(c => c.CategoryIndex == categoryTarget.CategoryIndex)?
                .Values,
            _ => null
        };

        return values?.FirstOrDefault();
    }

    /// <summary>
    /// Areas and lines anchor at their points' locations.
    /// </summary>
    internal sealed class LocationPointChartAdapter<TPoint>(
        IValuePointContainer<TPoint> valuePoints, Func<TPoint, Point> location)
        : IComponentAdapter
        where TPoint : class, IValuePoint
    {
        public HorizontalInfo? CalculateHorizontalPosition(LevelDifferenceAuxiliary auxiliary,
            PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, IPlotArrangeMap arrangeMap)
        {
            if (vectorPackage.Space is not ICategoricalPlotSpace catSpace)
            {
                return null;
            }

            var yFrom = GetAnchorPointY(auxiliary.From, vectorPackage, discardClipped: false);
            var yTo = GetAnchorPointY(auxiliary.To, vectorPackage, discardClipped: false);

            if (yFrom is null || yTo is null)
            {
                return null;
            }

            var placement = AdjustPlacementForCollisions(auxiliary, CalculatePlacementOrigin(auxiliary, plotPackage.Info),
                yFrom.Value, yTo.Value, arrangeMap);

            var xFrom = FindPoint(valuePoints, auxiliary.From)?.Pipe(x => (double?)location(x).X);
            var xTo = FindPoint(valuePoints, auxiliary.To)?.Pipe(x => (double?)location(x).X);

            if (xFrom is null || xTo is null)
            {
                return null;
            }

            // On a continuous category axis, anchors outside the axis range discard the whole
            // marker.
            if (catSpace.CategoryAxis is IContinuousCategoryAxis continuousAxis)
            {
                if (!continuousAxis.Contains(xFrom.Value) || !continuousAxis.Contains(xTo.Value))
                {
                    return null;
                }
            }

            return new HorizontalInfo(new Point(xFrom.Value, yFrom.Value), new Point(xTo.Value, yTo.Value), placement);
        }
    }

    /// <summary>
    /// Columns anchor at the side that faces the track.
    /// </summary>
    internal sealed class BarPointChartAdapter(
        IValuePointContainer<BarPoint> valuePoints)
        : IComponentAdapter
    {
        public HorizontalInfo? CalculateHorizontalPosition(LevelDifferenceAuxiliary auxiliary,
            PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, IPlotArrangeMap arrangeMap)
        {
            if (vectorPackage.Space is not ICategoricalPlotSpace catSpace)
            {
                return null;
            }

            var yFrom = GetAnchorPointY(auxiliary.From, vectorPackage, discardClipped: true);
            var yTo = GetAnchorPointY(auxiliary.To, vectorPackage, discardClipped: true);

            if (yFrom is null || yTo is null)
            {
                return null;
            }

            // The column X anchors depend on the adjusted placement, which picks the column side
            // that faces the track, so placement must be computed first.
            var placement = AdjustPlacementForCollisions(auxiliary, CalculatePlacementOrigin(auxiliary, plotPackage.Info),
                yFrom.Value, yTo.Value, arrangeMap);

            var xFrom = FindPoint(valuePoints, auxiliary.From)?.Pipe(x => (double?)GetAnchorPointX(x, placement));
            var xTo = FindPoint(valuePoints, auxiliary.To)?.Pipe(x => (double?)GetAnchorPointX(x, placement));

            if (xFrom is null || xTo is null)
            {
                return null;
            }

            if (catSpace.CategoryAxis is IContinuousCategoryAxis continuousAxis)
            {
                if (!continuousAxis.Contains(xFrom.Value) || !continuousAxis.Contains(xTo.Value))
                {
                    return null;
                }
            }

            return new HorizontalInfo(new Point(xFrom.Value, yFrom.Value), new Point(xTo.Value, yTo.Value), placement);
        }

        private static double GetAnchorPointX(BarPoint source, HorizontalPlacementInfo placement)
        {
            // The anchor is the column side facing the track: a column whose right side lies right
            // of the track X yields its left side, otherwise its right side.
            return source.Bounds.Right > placement.X ? source.Bounds.Left : source.Bounds.Right;
        }
    }
}
