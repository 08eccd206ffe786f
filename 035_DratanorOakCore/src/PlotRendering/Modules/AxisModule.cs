/*
 * Works out where categories sit along a categorical axis, and lays out their labels so they do
 * not overlap. Category positioning fills nullable arrays indexed by grid column or row from the
 * enabled category streaks. It either centers each category in its cell span with gridlines on the
 * cell boundaries, or spreads a streak's categories evenly across its span with gridlines on the
 * category points. Label arrangement measures every label, sorts the labels by size, then folds
 * them one by one into an arrange map: each label is shifted away from the labels already placed,
 * and dropped if the shift exceeds 1.5 times the largest label. Smaller helpers clamp an axis
 * placement into the guide range and grow axis bounds on the side given by the axis position.
 */
using System.Collections.Immutable;
using Dratanor.Elements.Primitives;
using Dratanor.Events;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using static System.Double;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

/// <summary>
/// Module for axis - related functionality.
/// </summary>
public static class AxisModule
{
    /// <summary>
    /// Arrange category labels with horizontal orientation.
    /// </summary>
    /// <param name="labels"></param>
    /// <returns></returns>
    public static PlotArrangeMap ArrangeCategoryLabelsHorizontal(
        IEnumerable<(Point Position, double Width, ChartLabel Label)> labels)
    {
        // Labels are measured and then ordered by ascending width, so narrower labels are placed
        // first and wider ones must move around them. The sequence is read twice below, once for
        // the maximum and once for the fold.
        var arrangedLabels = labels.Select(x => HorizontalCategoryLabel(x.Position, x.Width, x.Label))
            .OrderBy(x => x.Bounds.Width).Memoize();
        // DefaultIfEmpty(0) keeps Max from throwing when there are no labels; in that case the
        // fold simply returns PlotArrangeMap.Empty.
        var maxHeight = arrangedLabels.Select(x => x.Bounds.Height)
            .DefaultIfEmpty(0).Max();
        // Example: if the tallest label is 20 high, a label may be pushed down by at most 30
        // before it is left out of the map.
        var maxOffset = maxHeight * 1.5;
        // The fold order matters, because each label is checked only against labels that were
        // added before it.
        return arrangedLabels.Aggregate(PlotArrangeMap.Empty,
            (a, x) => PositionLabelHorizontal(a, x, maxOffset));
    }

    /// <summary>
    /// Arrange category labels with vertical orientation.
    /// </summary>
    /// <param name="labels"></param>
    /// <returns></returns>
    public static PlotArrangeMap ArrangeCategoryLabelsVertical(
        IEnumerable<(Point Position, double Height, ChartLabel Label)> labels)
    {
        // Same flow as the horizontal case, with the roles swapped: labels are sorted by height
        // and limited by the widest label.
        var arrangedLabels = labels.Select(x => VerticalCategoryLabel(x.Position, x.Height, x.Label))
            .OrderBy(x => x.Bounds.Height).Memoize();
        var maxWidth = arrangedLabels.Select(x => x.Bounds.Width)
            .DefaultIfEmpty(0).Max();
        var maxOffset = maxWidth * 1.5;
        return arrangedLabels.Aggregate(PlotArrangeMap.Empty,
            (a, x) => PositionLabelVertical(a, x, maxOffset));
    }

    /// <summary>
    /// Calculate the category positions with axis between the categories.
    /// </summary>
    /// <param name="vector"></param>
    /// <param name="plotVectorCategoryStreaks"></param>
    /// <param name="info"></param>
    /// <returns></returns>
    /// <exception cref="InvalidOperationException"></exception>
    public static AxisPositioningResult CalculateBetweenTicksCategoryPosition(ICategoricalPlotVector vector,
        PlotVectorCategoryStreaks plotVectorCategoryStreaks, IMatrixInfoProvider info) =>
        vector switch
        {
            PlotVectorHorizontal horizontal => CalculateBetweenTicksCategoryPosition(horizontal,
                plotVectorCategoryStreaks, info),
            PlotVectorVertical vertical => CalculateBetweenTicksCategoryPosition(vertical, plotVectorCategoryStreaks,
                info),
            _ => throw new InvalidOperationException()
        };

    /// <summary>
    /// Calculate the category positions based on the axis position type.
    /// </summary>
    /// <param name="vector"></param>
    /// <param name="plotVectorCategoryStreaks"></param>
    /// <param name="pointDistribution"></param>
    /// <param name="info"></param>
    /// <returns></returns>
    /// <exception cref="InvalidOperationException"></exception>
    public static AxisPositioningResult CalculateCategoryPositions(ICategoricalPlotVector vector,
        PlotVectorCategoryStreaks plotVectorCategoryStreaks, PointDistribution pointDistribution,
        IMatrixInfoProvider info)
    {
        // Center places categories between ticks and Extended places them on ticks; any other
        // value throws.
        return pointDistribution switch
        {
            PointDistribution.Center => CalculateBetweenTicksCategoryPosition(vector, plotVectorCategoryStreaks, info),
            PointDistribution.Extended => CalculateOnTicksCategoryPosition(vector, plotVectorCategoryStreaks, info),
            _ => throw new InvalidOperationException("Unknown axis position")
        };
    }

    /// <summary>
    /// Calculate the category positions with the categories placed on the ticks.
    /// </summary>
    /// <param name="vector"></param>
    /// <param name="plotVectorCategoryStreaks"></param>
    /// <param name="info"></param>
    /// <returns></returns>
    public static AxisPositioningResult CalculateOnTicksCategoryPosition(ICategoricalPlotVector vector,
        PlotVectorCategoryStreaks plotVectorCategoryStreaks, IMatrixInfoProvider info)
    {
        // The arrays are sized by the column count and indexed by each category's grid Index, not
        // by its place in vector.Categories. Slots that no enabled category fills stay null.
        var categoryPositions = new CategoryPosition?[info.ColumnCount];
        var labelSlots = new LabelSlot?[info.ColumnCount];

        foreach (var streak in plotVectorCategoryStreaks.CategoryStreaks)
        {
            // Disabled streaks leave their slots null in all three result arrays.
            if (!streak.IsEnabled)
                continue;
            var spanCount = streak.DimensionSpanCount;
            var categoryCount = streak.CategoryCount;
            var index = streak.StartCategoryIndex;
            var startIndex = vector.Categories[index].Index;
            // The streak's extent runs from the left edge of its first column to the right edge of
            // its last spanned column.
            var left = info.GetColumnLeft(startIndex);
            var right = info.GetColumnRight(startIndex + spanCount - 1);
            // The extent is then narrowed by the left margin of the first category and the right
            // margin of the last category in the streak.
            left += vector.Categories[index].Margin.Left;
            right -= vector.Categories[index + categoryCount - 1].Margin.Right;

            // A streak covering a single column gets its point at the narrowed left edge, and its
            // label slot has no outer limits.
            if (spanCount == 1)
            {
                categoryPositions[startIndex] = new CategoryPosition(left, left, right);
                labelSlots[startIndex] = new LabelSlot(NegativeInfinity, left, PositiveInfinity);
                continue;
            }

            // Example: left 0, right 90 and 4 categories give a step of 30, so the points are 0,
            // 30, 60 and 90. A lone category spanning several columns gets a step of 0 and sits at
            // left.
            var step = categoryCount > 1 ? (right - left) / (categoryCount - 1) : 0;
            for (var i = 0; i < categoryCount; i++)
            {
                var currentIndex = index + i;
                var position = vector.Categories[currentIndex].Index;
                var endPosition = position + vector.Categories[currentIndex].ChartDirectionSpan - 1;
                var currentLeft = info.GetColumnLeft(position);
                var currentRight = info.GetColumnRight(endPosition);
                var currentPosition = left + i * step;
                // The evenly spaced point is clamped into the category's own column span, so it
                // never falls outside that category's cells.
                if (currentPosition < currentLeft)
                {
                    currentPosition = currentLeft;
                }
                else if (currentPosition > currentRight)
                {
                    currentPosition = currentRight;
                }

                categoryPositions[position] = new CategoryPosition(currentPosition, currentLeft, currentRight);
                // The infinite slot edges leave the label free to extend past the category's
                // cells.
                labelSlots[position] = new LabelSlot(NegativeInfinity, currentPosition, PositiveInfinity);
            }
        }

        var categoryPositionsResult = ImmutableArray.Create(categoryPositions);
        var labelSlotsResult = ImmutableArray.Create(labelSlots);
        // Gridlines sit on the category points, one entry per column, and are null where no
        // category was placed.
        var gridlinePositionsResult = categoryPositionsResult.Select(x => x?.Position).ToImmutableArray();
        return new AxisPositioningResult(categoryPositionsResult, gridlinePositionsResult, labelSlotsResult);
    }

    /// <summary>
    /// Calculate the origin thickness of the category axis.
    /// </summary>
    /// <param name="plotGuides"></param>
    /// <param name="categoryAxis"></param>
    /// <param name="origoline"></param>
    /// <returns></returns>
    public static double GetOriginThickness(PlotGuides plotGuides, ICategoryAxisVisual? categoryAxis,
        GridlineVisual? origoline)
    {
        if (categoryAxis is null)
        {
            // Without a category axis there is no line, so the thickness is zero.
            return 0;
        }
        var (_, origin) = GetPlacementPosition(plotGuides, categoryAxis.Placement);

        // A null origin means the origin is out of range or coincides with the axis line, so the
        // axis line's own thickness applies. Otherwise the thickness comes from the origin
        // gridline, or is 0 if there is none.
        if (!origin.HasValue)
            return categoryAxis.Style.LineThickness;
        return origoline?.LineThickness ?? 0;
    }

    /// <summary>
    /// Gets the placement position of the axis.
    /// </summary>
    /// <param name="plotGuides"></param>
    /// <param name="placement"></param>
    /// <returns></returns>
    public static (double Value, double? Origin) GetPlacementPosition(PlotGuides plotGuides, AxisPlacement placement)
    {
        // Origo placement puts the axis at the guides' origin; any other placement uses Minimum.
        var value = placement == AxisPlacement.Origo ? plotGuides.Origin : plotGuides.Minimum;
        // Minimum and Maximum may come in either order, so the range is normalized before
        // clamping.
        var min = Math.Min(plotGuides.Minimum, plotGuides.Maximum);
        var max = Math.Max(plotGuides.Minimum, plotGuides.Maximum);
        // Example: Minimum 10, Maximum 0 and Origo placement with Origin -5 give the range 0 to
        // 10, so the value is clamped to 0. Because -5 is below 0, the origin is also reported as
        // null.
        value = MathUtility.Clamp(value, min, max);

        double? origin = plotGuides.Origin;
        if (plotGuides.Origin.LessThan(min) || plotGuides.Origin.GreaterThan(max))
        {
            origin = null;
        }
        else if (plotGuides.Origin.IsCloseTo(value))
        {
            origin = null;
        }

        return (value, origin);
    }

    /// <summary>
    /// Grow the bounds to the given height based on the axis position.
    /// </summary>
    /// <param name="bounds"></param>
    /// <param name="height"></param>
    /// <param name="axisPosition"></param>
    /// <returns></returns>
    public static Rectangle GrowAxisBoundsToHeight(this Rectangle bounds, double height, Position axisPosition)
    {
        // Bounds that are already tall enough come back unchanged; the method only ever grows
        // them.
        if (bounds.Height >= height)
            return bounds;

        // For Up, the offset is the old height minus the new height. Example: height 10 grown to
        // 25 moves the rectangle up by 15, so the bottom edge stays put. Down keeps the top edge;
        // other positions are returned unchanged.
        var delta = bounds.Height;

        return axisPosition switch
        {
            Position.Up => bounds.Offset(new Vector(0, delta - height)).WithHeight(height),
            Position.Down => bounds.WithHeight(height),
            _ => bounds
        };
    }

    /// <summary>
    /// Grow the bounds to the given width based on the axis position.
    /// </summary>
    /// <param name="bounds"></param>
    /// <param name="width"></param>
    /// <param name="axisPosition"></param>
    /// <returns></returns>
    public static Rectangle GrowAxisBoundsToWidth(this Rectangle bounds, double width, Position axisPosition)
    {
        // Same pattern as the height version: Left shifts the rectangle left by the added width so
        // the right edge stays put, Right extends it rightward.
        if (bounds.Width >= width)
            return bounds;

        var delta = bounds.Width;

        return axisPosition switch
        {
            Position.Left => bounds.Offset(new Vector(delta - width, 0)).WithWidth(width),
            Position.Right => bounds.WithWidth(width),
            _ => bounds
        };
    }

    /// <summary>
    /// Calculate the category positions with axis between the categories.
    /// </summary>
    /// <param name="vector"></param>
    /// <param name="plotVectorCategoryStreaks"></param>
    /// <param name="info"></param>
    /// <returns></returns>
    private static AxisPositioningResult CalculateBetweenTicksCategoryPosition(PlotVectorHorizontal vector,
        PlotVectorCategoryStreaks plotVectorCategoryStreaks, IMatrixInfoProvider info)
    {
        // The gridline array has one more entry than there are columns, one for each cell
        // boundary, including the far edge.
        var categoryPositions = new CategoryPosition?[info.ColumnCount];
        var labelSlots = new LabelSlot?[info.ColumnCount];
        var gridlinePositions = new double?[info.ColumnCount + 1];

        foreach (var streak in plotVectorCategoryStreaks.CategoryStreaks)
        {
            if (!streak.IsEnabled)
                continue;
            var maxSpan = streak.CategoryCount;
            var index = streak.StartCategoryIndex;
            var startIndex = vector.Categories[index].Index;
            var left = info.GetColumnLeft(startIndex);
            // The streak's leading boundary gets a gridline at the left edge of its first column.
            gridlinePositions[startIndex] = left;
            for (var i = 0; i < maxSpan; i++)
            {
                var currentIndex = index + i;
                var position = vector.Categories[currentIndex].Index;
                var endPosition = position + vector.Categories[currentIndex].ChartDirectionSpan - 1;
                var currentLeft = info.GetColumnLeft(position);
                var currentRight = info.GetColumnRight(endPosition);
                // The point is the midpoint of the category's spanned columns. Example: columns 2
                // to 3 from 100 to 160 give 130.
                var currentPosition = (currentLeft + currentRight) / 2;

                // The label slot is bounded by the category's own cells, unlike the on-ticks case.
                labelSlots[position] = new LabelSlot(currentLeft, currentPosition, currentRight);
                categoryPositions[position] = new CategoryPosition(currentPosition, currentLeft, currentRight);
                // The trailing boundary is stored at endPosition + 1, so adjacent categories share
                // a gridline. Boundaries inside a multi-column category stay null.
                gridlinePositions[endPosition + 1] = currentRight;
            }
        }

        var categoryPositionsResult = ImmutableArray.Create(categoryPositions);
        var gridlinePositionsResult = ImmutableArray.Create(gridlinePositions);
        var labelSlotsResult = ImmutableArray.Create(labelSlots);
        return new AxisPositioningResult(categoryPositionsResult, gridlinePositionsResult, labelSlotsResult);
    }

    /// <summary>
    /// Calculate the category positions with axis between the categories.
    /// </summary>
    /// <param name="vector"></param>
    /// <param name="plotVectorCategoryStreaks"></param>
    /// <param name="info"></param>
    /// <returns></returns>
    private static AxisPositioningResult CalculateBetweenTicksCategoryPosition(PlotVectorVertical vector,
        PlotVectorCategoryStreaks plotVectorCategoryStreaks, IMatrixInfoProvider info)
    {
        // Row-based twin of the horizontal version, using row tops and bottoms in place of column
        // lefts and rights.
        var categoryPositions = new CategoryPosition?[info.RowCount];
        var labelSlots = new LabelSlot?[info.RowCount];
        var gridlinePositions = new double?[info.RowCount + 1];

        foreach (var streak in plotVectorCategoryStreaks.CategoryStreaks)
        {
            if (!streak.IsEnabled)
                continue;
            var maxSpan = streak.CategoryCount;
            var index = streak.StartCategoryIndex;
            var startIndex = vector.Categories[index].Index;
            var top = info.GetRowTop(startIndex);
            gridlinePositions[startIndex] = top;
            for (var i = 0; i < maxSpan; i++)
            {
                var currentIndex = index + i;
                var position = vector.Categories[currentIndex].Index;
                var endPosition = position + vector.Categories[currentIndex].ChartDirectionSpan - 1;
                var currentTop = info.GetRowTop(position);
                var currentBottom = info.GetRowBottom(endPosition);
                var currentPosition = (currentTop + currentBottom) / 2;

                labelSlots[position] = new LabelSlot(currentTop, currentPosition, currentBottom);
                categoryPositions[position] = new CategoryPosition(currentPosition, currentTop, currentBottom);
                gridlinePositions[endPosition + 1] = currentBottom;
            }
        }

        var categoryPositionsResult = ImmutableArray.Create(categoryPositions);
        var gridlinePositionsResult = ImmutableArray.Create(gridlinePositions);
        var labelSlotsResult = ImmutableArray.Create(labelSlots);
        return new AxisPositioningResult(categoryPositionsResult, gridlinePositionsResult, labelSlotsResult);
    }

    /// <summary>
    /// Creates a horizontal category label.
    /// </summary>
    /// <param name="position"></param>
    /// <param name="width"></param>
    /// <param name="label"></param>
    /// <returns></returns>
    private static LabelMapElement HorizontalCategoryLabel(Point position, double width, ChartLabel label)
    {
        // The label is first measured within the available width. If the label or any of its
        // children clips, it is remeasured without limits, so it keeps its natural size and may be
        // wider than the slot.
        var measuredType = label.Element.Measure(new Size(width, PositiveInfinity));
        if (measuredType.IsClipped || measuredType.Children.ToArray().Any(x => x.IsClipped))
        {
            measuredType = label.Element.Measure(new Size(PositiveInfinity, PositiveInfinity));
        }

        var desiredSize = measuredType.DesiredSize;
        // The bounds are centered horizontally on position.X and hang down from position.Y.
        var bounds = new Rectangle(position.X - desiredSize.Width / 2,
            position.Y,
            desiredSize.Width,
            desiredSize.Height);
        return LabelMapElement.Create(label, bounds);
    }

    /// <summary>
    /// Position the label in the horizontal orientation.
    /// </summary>
    /// <param name="map"></param>
    /// <param name="label"></param>
    /// <param name="maxOffset"></param>
    /// <returns></returns>
    private static PlotArrangeMap PositionLabelHorizontal(PlotArrangeMap map, LabelMapElement label, double maxOffset)
    {
        // Collisions are checked only against other labels, and the shift is always downward. The
        // 2-unit vertical inflation keeps a small gap between stacked labels.
        var offset = map.OffsetToAvoidCollisions(Vector.Down,
            x => x is LabelMapElement,
            label.BoundingBox.Inflate(new Size(0, 2)));
        // A label that would have to move further than maxOffset is dropped, and the map is
        // returned without it.
        if (offset.Y > maxOffset)
        {
            return map;
        }

        label = label.Offset(offset);
        return map.Add(label);
    }

    /// <summary>
    /// Position the label in the vertical orientation.
    /// </summary>
    /// <param name="map"></param>
    /// <param name="label"></param>
    /// <param name="maxOffset"></param>
    /// <returns></returns>
    private static PlotArrangeMap PositionLabelVertical(PlotArrangeMap map, LabelMapElement label, double maxOffset)
    {
        // Vertical labels are pushed leftward only, with a 2-unit horizontal inflation as the gap.
        var offset = map.OffsetToAvoidCollisions(new Vector(-1, 0),
            x => x is LabelMapElement,
            label.BoundingBox.Inflate(new Size(2, 0)));

        label = label.Offset(offset);
        // The offset's X component is negative when pushing left, so it is negated before
        // comparing it with maxOffset.
        if (-offset.X > maxOffset)
        {
            return map;
        }

        return map.Add(label);
    }

    /// <summary>
    /// Create a vertical category label.
    /// </summary>
    /// <param name="position"></param>
    /// <param name="height"></param>
    /// <param name="label"></param>
    /// <returns></returns>
    private static LabelMapElement VerticalCategoryLabel(Point position, double height, ChartLabel label)
    {
        // The label is first measured within the available height. If it clips, it is remeasured
        // unconstrained.
        var measuredType = label.Element.Measure(new Size(PositiveInfinity, height));
        if (measuredType.IsClipped || measuredType.Children.ToArray().Any(x => x.IsClipped))
        {
            measuredType = label.Element.Measure(new Size(PositiveInfinity, PositiveInfinity));
        }

        var desiredSize = measuredType.DesiredSize;
        // The bounds end at position.X on the right and are centered vertically on position.Y, so
        // the label sits to the left of the anchor point.
        var bounds = new Rectangle(position.X - desiredSize.Width,
            position.Y - desiredSize.Height / 2,
            desiredSize.Width,
            desiredSize.Height);
        return LabelMapElement.Create(label, bounds);
    }
}
