/*
 * Builds the map elements for a level-difference marker: a horizontal track at a computed Y
 * between two value-axis positions, dashed connector lines from the data points to that track, an
 * optional label and bounding elements. A chart-specific adapter supplies the two data anchor
 * points and the track placement. The shared static helpers pick a starting Y from the plot's row
 * layout, then shift it along Y until the track and its label clear other map elements. Arrange
 * calls the adapter first and adds nothing when it yields null, so the map only changes when both
 * anchors resolve.
 */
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
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// The adapter passed here decides how anchor points are found, which lets area and bar charts
/// share one arrange path.
/// </summary>
public sealed class LevelDifferenceVerticalComponent(
LevelDifferenceVerticalComponent.IComponentAdapter adapter)
    : IAuxiliaryComponentVertical<LevelDifferenceAuxiliary>
{
    /// <summary>
    /// Resolves the start point, end point and track placement for one auxiliary, or null when any
    /// part cannot be resolved.
    /// </summary>
    public interface IComponentAdapter
    {
        public VerticalInfo? CalculateVerticalPosition(LevelDifferenceAuxiliary auxiliary, PlotArrangePackage plotPackage,
            PlotVectorArrangePackage vectorPackage, IPlotArrangeMap plotArrangeMap);
    }

    private readonly LevelDifferenceVerticalComponent.IComponentAdapter _adapter = adapter;

    public LevelDifferenceVerticalComponent.IComponentAdapter Adapter => _adapter;

    /// <summary>
    /// Factory for area charts: anchor Y values come from the area points' locations.
    /// </summary>
    public static LevelDifferenceVerticalComponent FromAreaPoint(IValuePointContainer<AreaPoint> valuePoints) =>
        new(new AreaPointChartAdapter(valuePoints));

    /// <summary>
    /// Factory for bar charts: anchor Y values come from bar edges, and clipped values drop the
    /// marker.
    /// </summary>
    public static LevelDifferenceVerticalComponent FromBarPoint(IValuePointContainer<BarPoint> valuePoints) =>
        new(new BarPointChartAdapter(valuePoints));

    /// <summary>
    /// Added above and below the collision box so the track keeps at least this much distance from
    /// neighbouring elements.
    /// </summary>
    private const double c_collisionMargin = 5d;

    /// <summary>
    /// Gap between the label and the track or line end when the label is moved off the track.
    /// </summary>
    private const double c_labelAdjustmentMargin = 4d;

    private const double c_labelCollisionMargin = 2d;

    /// <summary>
    /// Start and End are the data anchors; Placement holds the track's Y and anchor, and Arrange
    /// deconstructs it as (y, _).
    /// </summary>
    public sealed record VerticalInfo(Point Start, Point End, VerticalPlacementInfo Placement);

    /// <summary>
    /// Shifts the track only along Y, using the same box the track and label will occupy so the
    /// collision test matches what Arrange later draws.
    /// </summary>
    private static VerticalPlacementInfo AdjustPlacementForCollisions(LevelDifferenceAuxiliary auxiliary,
        VerticalPlacementInfo placement, double xFrom, double xTo, IPlotArrangeMap arrangeMap)
    {
        // Tracks placed after a category sit at a fixed row boundary and are never moved.
        if (placement.Anchor is VerticalAnchorPoint.Middle)
        {
            return placement;
        }

        var thickness = auxiliary.LineThickness;
        var halfArrowBase = ArrowModule.CalculateHalfArrowBase(thickness);
        var arrowHeadLength = ArrowModule.CalculateArrowHeadLength(thickness);
        var arrowHeadSize = new Size(halfArrowBase, arrowHeadLength);

        var start = new Point(xFrom, placement.Y);
        var end = new Point(xTo, placement.Y);

        // The box is built at the candidate Y rather than at the data points, because only the
        // track and label are moved.
        var bounds = CalculateBoundingBox(auxiliary, start, end, placement, arrowHeadSize)
            .Inflate(new Size(0, c_collisionMargin));

        // Bottom-anchored tracks (near placement) are pushed with Vector.Down and top-anchored
        // ones (far placement) with Vector.Up.
        var direction = placement.Anchor is VerticalAnchorPoint.Bottom ? Vector.Down : Vector.Up;

        var offset =
            arrangeMap.OffsetToAvoidCollisions(direction, LevelDifferenceModule.OffsetFilter, bounds);

        // A near-zero offset returns the original instance, so an unchanged placement stays the
        // same object.
        if (offset.Y.IsCloseTo(0d))
        {
            return placement;
        }

        // Only the offset's Y is applied; any X part is ignored because the track's ends are fixed
        // by the data values.
        return placement with { Y = placement.Y + offset.Y };
    }

    /// <summary>
    /// The line has zero height, so it is widened horizontally by the half arrow base; with a label
    /// the result is the union of both boxes.
    /// </summary>
    private static Rectangle CalculateBoundingBox(LevelDifferenceAuxiliary auxiliary, Point startPoint, Point endPoint,
        VerticalPlacementInfo placement, Size arrowHeadSize)
    {
        var lineBounds = Rectangle.From([startPoint, endPoint])
            .Inflate(new Size(arrowHeadSize.Width, 0));

        if (auxiliary.Label is null)
        {
            return lineBounds;
        }

        // Passes the arrow head length so the label box here matches the one CreateLabelArtifacts
        // builds in Arrange.
        var labelBounds = CalculateLabelBounds(
            auxiliary.Label, startPoint, endPoint, placement, arrowHeadSize.Height);

        return lineBounds.SurroundingRectangle(labelBounds);
    }

    /// <summary>
    /// Picks the track's starting Y from the row layout before collision avoidance runs.
    /// </summary>
    private static VerticalPlacementInfo CalculatePlacementOrigin(LevelDifferenceAuxiliary auxiliary,
        IMatrixInfoProvider info)
    {
        // Without smart placement the track starts 15 units outside the rows; with it, the track
        // starts at the row edge and relies on collision offsets.
        var margin = auxiliary.UseSmartPlacement ? 0 : 15;

        switch (auxiliary.Placement)
        {
            // Near: just before the first row's top, anchored Bottom; for example row top 40 with
            // margin 15 gives Y 25.
            case StandardLevelDifferencePlacementUI { IsNear: true }:
                var nearPlacement = new VerticalPlacementInfo(info.GetRowTop(0) - margin, VerticalAnchorPoint.Bottom);
                return nearPlacement;

            // The track sits on the bottom edge of the given category's row and is anchored
            // Middle, so it is never moved for collisions.
            case AfterCategoryLevelDifferencePlacementUI afterSlotPlacement:
                var slotPlacement =
                    new VerticalPlacementInfo(CalculateSlotPlacementAfter(
                        afterSlotPlacement.CategoryIndex,
                        info), VerticalAnchorPoint.Middle);
                return slotPlacement;

            // Any other placement, including far, goes just past the last row's bottom and is
            // anchored Top.
            default:
                return new VerticalPlacementInfo(info.GetRowBottom(info.RowCount - 1) + margin,
                    VerticalAnchorPoint.Top);
        }
    }

    /// <summary>
    /// Used by the area adapter; the bar adapter has its own variant with a different collision
    /// search.
    /// </summary>
    private static VerticalPlacementInfo CalculatePlacement(LevelDifferenceAuxiliary auxiliary, double xFrom,
        double xTo, IMatrixInfoProvider info, IPlotArrangeMap arrangeMap)
    {
        var placementOrigin = CalculatePlacementOrigin(auxiliary, info);

        var placement = AdjustPlacementForCollisions(auxiliary, placementOrigin, xFrom, xTo, arrangeMap);

        return placement;
    }

    /// <summary>
    /// Reserves room for near or far tracks: the larger of the half arrow base and half the label
    /// height. For a label 20 high and half base 3, it reserves 10.
    /// </summary>
    public static SpacingData Measure(LevelDifferenceAuxiliary auxiliary)
    {
        var size = auxiliary.Label?.Size ?? Size.Empty;

        var halfArrowBase = ArrowModule.CalculateHalfArrowBase(auxiliary.LineThickness);

        // Near reserves in the second SpacingData argument, far in the fourth; every other
        // placement reserves nothing.
        if (auxiliary.Placement == StandardLevelDifferencePlacementUI.Near)
        {
            return new SpacingData(0, Math.Max(halfArrowBase, size.Height / 2), 0, 0);
        }

        if (auxiliary.Placement == StandardLevelDifferencePlacementUI.Far)
        {
            return new SpacingData(0, 0, 0, Math.Max(halfArrowBase, size.Height / 2));
        }

        return SpacingData.Empty;
    }

    /// <summary>
    /// Adds, in order, connector lines, the track, the root element, the optional label and the
    /// overall level-difference element. Each Add returns a new map that must be reassigned.
    /// </summary>
    public IPlotArrangeMap Arrange(LevelDifferenceAuxiliary auxiliary, PlotArrangePackage plotPackage,
        PlotVectorArrangePackage vectorPackage, IPlotArrangeMap arrangeMap)
    {
        var verticalInfo = _adapter.CalculateVerticalPosition(auxiliary, plotPackage, vectorPackage, arrangeMap);

        // A null adapter result or a non-categorical space returns the incoming map unchanged.
        if (verticalInfo is null || vectorPackage.Space is not ICategoricalPlotSpace)
        {
            return arrangeMap;
        }

        // y is the track's placement Y, which may differ from the data points' own Y values.
        var (start, end, (y, _)) = verticalInfo;

        // Dashed pattern for the thin guide lines that link each data point to the track.
        var pattern =
            new Line(dash: 6, distance: 2);

        var connectorLinesElement = new ConnectorLinesMapElement(start, end,
            zOrder: auxiliary.ZOrder, pattern, thickness: .25,
            color: auxiliary.GuideLineColor, placement: y, orientation: Orientation.Vertical);

        arrangeMap = arrangeMap.Add(connectorLinesElement);

        // The track element carries the auxiliary's node path, linking it back to its source in
        // the element tree.
        var lineElement = new LevelDifferenceTrackMapElement(start, end, auxiliary.ZOrder,
            auxiliary.LineColor, auxiliary.LineThickness,
            verticalInfo.Placement) { NodePath = auxiliary.Path };

        arrangeMap = arrangeMap.Add(lineElement);

        var halfBase = ArrowModule.CalculateHalfArrowBase(auxiliary.LineThickness);
        var arrowHeadLength = ArrowModule.CalculateArrowHeadLength(auxiliary.LineThickness);

        // Root box covers only the horizontal track at y, padded vertically by the half arrow
        // base.
        var boundingBox = Rectangle.From([new Point(start.X, y), new Point(end.X, y)])
            .Inflate(new Size(0d, halfBase));

        var root = new AuxiliaryRootMapElement(boundingBox, auxiliary);

        arrangeMap = arrangeMap.Add(root);

        // Gets the same arrow head length that collision avoidance used, so the label lands where
        // space was cleared for it.
        var labelElement = CreateLabelArtifacts(auxiliary, start, end, verticalInfo.Placement, arrowHeadLength);

        if (labelElement is not null)
        {
            arrangeMap = arrangeMap.Add(labelElement);
        }

        Span<Point> extremes = [start, end];

        // Widens the root box to include both data anchors, so this element spans the track and
        // the connector lines.
        var trackBoundingBox = boundingBox.SurroundPoints(extremes);

        var lineMapElement = new LevelDifferenceMapElement(
            auxiliary,
            trackBoundingBox,
            vectorPackage.Space.Bounds,
            start,
            end,
            verticalInfo.Placement);

        arrangeMap = arrangeMap.Add(lineMapElement);

        return arrangeMap;
    }

    /// <summary>
    /// Always reports no spacing for a value axis; the reserved room comes from Measure.
    /// </summary>
    public SpacingData MeasureSpacing(LevelDifferenceAuxiliary auxiliary, PlotVectorVertical vector, IValueAxis axis)
    {
        return SpacingData.Empty;
    }

    /// <summary>
    /// Chooses one of three label positions, based on how the label width compares with the line
    /// length minus the arrow head.
    /// </summary>
    private static Rectangle CalculateLabelBounds(ChartLabel label, Point start, Point end,
        VerticalPlacementInfo placement, double arrowHeadLength)
    {
        var labelSize = label.Size;
        var lineSize = Math.Abs(start.X - end.X);

        // For start.X 100, end.X 300 and head length 10, the available space is 190.
        var availableLineSpace = lineSize - arrowHeadLength;

        var offsetFromLine = 2.5;

        Point position;

        // Too wide for the track: with 190 available, a label 200 wide (204 with margin) is moved
        // off the track.
        if (labelSize.Width + c_labelAdjustmentMargin > availableLineSpace)
        {
            // Top and Bottom move the label past the track in their direction by half its height,
            // the margin and half the head length; Middle puts it before the line's smaller X end.
            // Any other anchor throws.
            position = placement.Anchor switch
            {
                VerticalAnchorPoint.Top => new Point(X: Math.Min(start.X, end.X) + (Math.Abs(start.X - end.X) / 2),
                    placement.Y + (labelSize.Height / 2) + c_labelAdjustmentMargin + (arrowHeadLength / 2)),
                VerticalAnchorPoint.Bottom => new Point(
                    X: Math.Min(start.X, end.X) + (Math.Abs(start.X - end.X) / 2),
                    placement.Y - ((labelSize.Height / 2) + c_labelAdjustmentMargin + (arrowHeadLength / 2))),
                VerticalAnchorPoint.Middle => new Point(
                    X: Math.Min(start.X, end.X) - (labelSize.Width / 2) - c_labelAdjustmentMargin, placement.Y),
                _ => throw new NotSupportedException($"Unsupported anchor point: {placement.Anchor}")
            };
        }
        else
        {
            // It fits, but not with room to spare: with 190 available, width 80 gives 204 > 190,
            // so the label is centered in the space without the arrow head.
            if ((labelSize.Width * offsetFromLine) + c_labelAdjustmentMargin > availableLineSpace)
            {
                var centerX = Math.Min(start.X, end.X) + (availableLineSpace / 2);

                // When start.X is greater than end.X the head is at the smaller-X end, so the
                // center moves away from it; in the example, 195 becomes 205.
                if (start.X > end.X)
                {
                    centerX += arrowHeadLength;
                }

                position = new Point(centerX, placement.Y);
            }
            else
            {
                // Plenty of room: a label 40 wide gives 104, under 190, so it is centered on the
                // whole line at 200.
                var centerX = Math.Min(start.X, end.X) + (lineSize / 2);

                position = new Point(centerX, placement.Y);
            }
        }

        // The label box is centered on the chosen position.
        var bounds = new Rectangle(position.X - (labelSize.Width / 2), position.Y - (labelSize.Height / 2),
            labelSize.Width, labelSize.Height);

        return bounds;
    }

    /// <summary>
    /// Gives the bottom edge of a row as its top plus its height; for example top 120 and height 30
    /// gives 150.
    /// </summary>
    private static double CalculateSlotPlacementAfter(int rowIndex, IMatrixInfoProvider info)
    {
        var trackTop = info.GetRowTop(rowIndex);
        var trackHeight = info.GetRowHeight(rowIndex);

        var bottom = trackTop + trackHeight;

        return bottom;
    }

    /// <summary>
    /// Returns null when there is no label, so Arrange adds nothing for it.
    /// </summary>
    private LabelMapElement? CreateLabelArtifacts(LevelDifferenceAuxiliary auxiliary, Point start, Point end,
        VerticalPlacementInfo placement, double arrowHeadLength)
    {
        if (auxiliary.Label is null)
        {
            return null;
        }

        var label = auxiliary.Label;

        var labelBounds = CalculateLabelBounds(label, start, end, placement, arrowHeadLength);

        var mapElement = LabelMapElement.Create(label, labelBounds);

        return mapElement;
    }

    /// <summary>
    /// Area-chart adapter: X comes from the value axis and Y from the area point found for each
    /// target.
    /// </summary>
    internal sealed class AreaPointChartAdapter(
        IValuePointContainer<AreaPoint> valuePoints)
        : IComponentAdapter
    {
        public VerticalInfo? CalculateVerticalPosition(LevelDifferenceAuxiliary auxiliary,
            PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, IPlotArrangeMap arrangeMap)
        {
            //Calculate horizonthal position
            if (vectorPackage.Space is not ICategoricalPlotSpace catSpace)
            {
                return null;
            }

            // Both ends must resolve to value positions; either null drops the whole marker.
            var xFrom = GetAnchorPointX(auxiliary.From, vectorPackage);
            var xTo = GetAnchorPointX(auxiliary.To, vectorPackage);

            if (xFrom is null || xTo is null)
            {
                return null;
            }

            // Placement only needs the X span and layout, so it is computed before the Y anchors.
            var placement = CalculatePlacement(auxiliary, xFrom.Value, xTo.Value, plotPackage.Info, arrangeMap);

            var yFrom = GetAnchorPointY(auxiliary.From);
            var yTo = GetAnchorPointY(auxiliary.To);

            if (yFrom is null || yTo is null)
            {
                return null;
            }

            // On a continuous category axis, both anchor Y values must pass Contains or the marker
            // is dropped.
            if (catSpace.CategoryAxis is IContinuousCategoryAxis continuousAxis)
            {
                if (!continuousAxis.Contains(yFrom.Value) || !continuousAxis.Contains(yTo.Value))
                {
                    return null;
                }
            }

            var start = new Point(xFrom.Value, yFrom.Value);
            var end = new Point(xTo.Value, yTo.Value);

            return new VerticalInfo(start, end, placement);
        }

        /// <summary>
        /// Maps a category target to an unclipped value-axis position, coerced for the vector's
        /// plot kind. A missing category index or an unsupported target returns null.
        /// </summary>
        private double? GetAnchorPointX(IInteractionTargetUI target, PlotVectorArrangePackage vectorPackage)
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

            var category = vector.Categories
                .FirstOrDefault(x => x.Index == categoryTarget.CategoryIndex);

            if (category is null)
            {
                return null;
            }

            var value = LevelDifferenceModule.GetDataValueCoerced(categoryTarget, category, space.ValueAxis,
                vector.PlotKind);

            var position = space.ValueUnclippedPosition(value);

            return position;
        }

        /// <summary>
        /// Picks the point matching both category and series index; a null container, category list
        /// or value list yields null through the null-conditional chain.
        /// </summary>
        private double? GetAnchorPointYCore(AtSegmentUI target)
        {
            var source = valuePoints?
                .Categories?
                .FirstOrDefault(c => c.CategoryIndex == target.CategoryIndex)?
                .Values?
                .FirstOrDefault(x => x.SeriesIndex == target.SeriesIndex);

            if (source is null)
            {
                return null;
            }

            return GetAnchorPointY(source);
        }

        /// <summary>
        /// A plain category target uses the first value in that category.
        /// </summary>
        private double? GetAnchorPointYCore(ICategoryTargetUI target)
        {
            var source = valuePoints?
                .Categories?
                .FirstOrDefault(c => c.CategoryIndex == target.CategoryIndex)?
                .Values?
                .FirstOrDefault();

            if (source is null)
            {
                return null;
            }

            return GetAnchorPointY(source);
        }

        /// <summary>
        /// AtSegmentUI is tested first; the first matching arm wins, so a segment target never
        /// reaches the general category branch.
        /// </summary>
        private double? GetAnchorPointY(IInteractionTargetUI target)
        {
            return target switch
            {
                AtSegmentUI categoryTarget => GetAnchorPointYCore(categoryTarget),
                ICategoryTargetUI categoryTarget => GetAnchorPointYCore(categoryTarget),
                _ => null,
            };
        }

        private static double GetAnchorPointY(AreaPoint source)
        {
            return source.Location.Y;
        }
    }

    /// <summary>
    /// Bar-chart adapter: differs from the area adapter by dropping clipped values, using bar edges
    /// for Y and using a bounded collision search.
    /// </summary>
    internal sealed class BarPointChartAdapter(
        IValuePointContainer<BarPoint> valuePoints)
        : IComponentAdapter
    {
        public VerticalInfo? CalculateVerticalPosition(LevelDifferenceAuxiliary auxiliary,
            PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, IPlotArrangeMap arrangeMap)
        {
            //Calculate horizonthal position
            if (vectorPackage.Space is not ICategoricalPlotSpace catSpace)
            {
                return null;
            }

            var xFrom = GetAnchorPointX(auxiliary.From, vectorPackage);
            var xTo = GetAnchorPointX(auxiliary.To, vectorPackage);

            if (xFrom is null || xTo is null)
            {
                return null;
            }

            // The bar variant runs before the Y anchors, because each bar edge is chosen relative
            // to the resulting track Y.
            var placement = CalculatePlacementColumn(auxiliary, xFrom.Value, xTo.Value, plotPackage.Info, arrangeMap);

            var yFrom = this.GetAnchorPointY(auxiliary.From, placement);
            var yTo = this.GetAnchorPointY(auxiliary.To, placement);

            if (yFrom is null || yTo is null)
            {
                return null;
            }

            // Points are built before the containment check, but they are only returned when it
            // passes.
            var start = new Point(xFrom.Value, yFrom.Value);
            var end = new Point(xTo.Value, yTo.Value);

            if (catSpace.CategoryAxis is IContinuousCategoryAxis continuousAxis)
            {
                if (!continuousAxis.Contains(yFrom.Value) || !continuousAxis.Contains(yTo.Value))
                {
                    return null;
                }
            }

            return new VerticalInfo(start, end, placement);
        }

        /// <summary>
        /// Like the shared collision adjustment, but it also searches the opposite way toward the
        /// series, limited by their distance, when smart placement is on.
        /// </summary>
        private static VerticalPlacementInfo AdjustPlacementForCollisionsColumn(LevelDifferenceAuxiliary auxiliary,
            VerticalPlacementInfo placement, double xFrom, double xTo, IPlotArrangeMap arrangeMap)
        {
            if (placement.Anchor is VerticalAnchorPoint.Middle)
            {
                return placement;
            }

            var thickness = auxiliary.LineThickness;
            var halfArrowBase = ArrowModule.CalculateHalfArrowBase(thickness);
            var arrowHeadLength = ArrowModule.CalculateArrowHeadLength(thickness);
            var arrowHeadSize = new Size(halfArrowBase, arrowHeadLength);

            var start = new Point(xFrom, placement.Y);
            var end = new Point(xTo, placement.Y);

            var bounds = CalculateBoundingBox(auxiliary, start, end, placement, arrowHeadSize)
                .Inflate(new Size(0, c_collisionMargin));

            var direction = placement.Anchor is VerticalAnchorPoint.Bottom ? Vector.Down : Vector.Up;

            // Only series elements define how far toward the plot the track may move.
            var cartesianPlotElements = arrangeMap.OfType<ISeriesMapElement>();

            // With no series elements the placement stays unchanged, whatever the smart placement
            // setting.
            if (!cartesianPlotElements.Any())
            {
                return placement;
            }

            // Squared gap between the track and the nearest series edge: the smallest top for
            // Bottom anchors, the largest bottom otherwise. A top of 120 with Y 100 gives 400.
            var exponent = placement.Anchor is VerticalAnchorPoint.Bottom
                ? Math.Pow(cartesianPlotElements.MinByWithTies(x => x.BoundingBox.Top).First().BoundingBox.Top - placement.Y, 2)
                : Math.Pow(cartesianPlotElements.MaxByWithTies(x => x.BoundingBox.Bottom).First().BoundingBox.Bottom - placement.Y, 2);

            // Searches along the reversed direction, toward the series, with the squared gap as
            // the limit.
            var optimalResult = arrangeMap.OffsetToAvoidCollisionsWithMax(
                -direction, LevelDifferenceModule.OffsetFilter,
                exponent, bounds);

            // The bounded result is used only under smart placement and when one was found;
            // otherwise it falls back to pushing away from the plot.
            var result = auxiliary.UseSmartPlacement && optimalResult is not null
                ? optimalResult
                : arrangeMap.OffsetToAvoidCollisions(direction, LevelDifferenceModule.OffsetFilter, bounds);

            if (result.Value.Y.IsCloseTo(0d))
            {
                return placement;
            }

            return placement with { Y = placement.Y + result.Value.Y };
        }

        private static VerticalPlacementInfo CalculatePlacementColumn(LevelDifferenceAuxiliary auxiliary,
            double xFrom, double xTo, IMatrixInfoProvider info, IPlotArrangeMap arrangeMap)
        {
            var placementOrigin = CalculatePlacementOrigin(auxiliary, info);

            var placement =
                AdjustPlacementForCollisionsColumn(auxiliary, placementOrigin, xFrom, xTo, arrangeMap);

            return placement;
        }

        /// <summary>
        /// Same as the area version, except a value clipped by the value axis returns null, so
        /// off-scale bars produce no marker.
        /// </summary>
        private double? GetAnchorPointX(IInteractionTargetUI target, PlotVectorArrangePackage vectorPackage)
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

            if (space.ValueAxis.CalculateClippingLocation(value) is not ClippingLocation.None)
            {
                return null;
            }

            var position = space.ValueUnclippedPosition(value);

            return position;
        }

        /// <summary>
        /// Finds the bar with both the target category and series index; a missing category or
        /// series gives null.
        /// </summary>
        private double? GetAnchorPointYCore(AtSegmentUI target, VerticalPlacementInfo placement)
        {
            var source = valuePoints.Categories
                .FirstOrDefault(c => c.CategoryIndex == target.CategoryIndex)?
                .Pipe(c => c.Values.FirstOrDefault(x => x.SeriesIndex == target.SeriesIndex));

            if (source is null) return null;

            return GetAnchorPointY(source, placement);
        }

        /// <summary>
        /// A plain category target uses the first bar in that category.
        /// </summary>
        private double? GetAnchorPointYCore(ICategoryTargetUI target, VerticalPlacementInfo placement)
        {
            var source = valuePoints.Categories
                .FirstOrDefault(c => c.CategoryIndex == target.CategoryIndex)?
                .Pipe(c => c.Values.FirstOrDefault());

            if (source is null) return null;

            return GetAnchorPointY(source, placement);
        }

        private double? GetAnchorPointY(IInteractionTargetUI target, VerticalPlacementInfo placement)
        {
            return target switch
            {
                AtSegmentUI categoryTarget => GetAnchorPointYCore(categoryTarget, placement),
                ICategoryTargetUI categoryTarget => GetAnchorPointYCore(categoryTarget, placement),
                _ => null,
            };
        }

        /// <summary>
        /// Uses the bar edge that faces the track when Top is not greater than Bottom: for a bar
        /// spanning 50 to 80, Y 20 gives 50 and Y 100 gives 80.
        /// </summary>
        private static double GetAnchorPointY(BarPoint source, VerticalPlacementInfo placement)
        {
            return source.Bounds.Bottom > placement.Y ? source.Bounds.Top : source.Bounds.Bottom;
        }
    }
}
