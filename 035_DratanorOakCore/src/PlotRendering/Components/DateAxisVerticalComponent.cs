/*
 * Measures and arranges a vertical date category axis that sits on the left edge of a plot space.
 * Measure adds up the space to reserve for outside tick marks, for date labels built at the first
 * and last in-range category values, and for an optional axis title. Arrange builds labels one
 * enabled level at a time, in reverse of DateAxisLevel.All order, and each level starts from the
 * leftmost edge the previous level reached. It then adds an optional origo line and a
 * DateAxisMapElement that holds the axis line, the ticks and the gap data. Label thinning runs
 * through ModuloLabels, which takes a separate path when the space uses legacy tick marks.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.PlotRendering.Spaces;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Rendering;
using static Dratanor.Oak.Core.PlotRendering.Modules.DateAxisArrangeModule;
using static Dratanor.Oak.Core.PlotRendering.Modules.DateAxisModule;

namespace Dratanor.Oak.Core.PlotRendering.Components;

/// <summary>
/// Component responsible for vertical date axis rendering.
/// Arranges and creates vertical date axis map elements.
/// </summary>
public static class DateAxisVerticalComponent
{
    [SuppressMessage("Major Code Smell", "S107:Methods should not have too many parameters")]
    public static IPlotArrangeMap Arrange(PlotArrangePackage plotPackage, PlotVectorVertical vector, DateCategoryAxis categoryAxis, IDateAxisPlotSpace space, IDateAxisVisual? left, IDateAxisVisual? right, GridlineVisual? origoline)
    {
        if (left is null) return PlotArrangeMap.Empty; // Return empty if there's no axis to arrange

        return ArrangeAxis(plotPackage, vector, categoryAxis, space, left, origoline);
    }

    /// <summary>
    /// Returns SpacingData.Empty unless the visual is a CategoryAxisVisual whose configuration is a
    /// DateCategoryAxisConfiguration; otherwise it sums the tick, label and title spacings with
    /// SpacingData.Sum.
    /// </summary>
    public static SpacingData Measure(DateCategoryAxisDefinition dateAxisDefinition, ICategoryAxisVisual axisVisual)
    {
        if (axisVisual is not CategoryAxisVisual settedAxisVisual)
            return SpacingData.Empty;

        if (settedAxisVisual.Configuration is not DateCategoryAxisConfiguration configuration)
            return SpacingData.Empty;

        var noOfLabelLevels = 0;
        // A manual granularity may enable zero levels, and then the label measurement below is
        // skipped.
        if (dateAxisDefinition.Granularity is ManualDateCategoryAxisGranularity manualGranularity)
            noOfLabelLevels = manualGranularity.EnabledLevelsCount();
        else
            noOfLabelLevels = 2; // Auto -> Year / Month

        var tickmarkSpacingData = MeasureTickmarks(noOfLabelLevels, axisVisual);
        // With Outside tick marks and automatic granularity, the tick spacing is 3.0 + 2.5 × 2 =
        // 8.0 before the labels are added.
        if (noOfLabelLevels != 0)
            tickmarkSpacingData = tickmarkSpacingData.Sum(MeasureLabels(dateAxisDefinition, configuration));

        if (settedAxisVisual.AxisTitle is not null)
            tickmarkSpacingData = tickmarkSpacingData.Sum(AxisTitleModule.MeasureAxisTitle(settedAxisVisual.AxisTitle, Position.Left, 6d));

        return tickmarkSpacingData;
    }

    /// <summary>
    /// Puts the axis line at the placement position across the full height of the space, then
    /// builds the ticks and uses them to lay out the labels.
    /// </summary>
    private static IPlotArrangeMap ArrangeAxis(PlotArrangePackage plotPackage, PlotVectorVertical vector, DateCategoryAxis categoryAxis, IDateAxisPlotSpace space, IDateAxisVisual axisVisual, GridlineVisual? origoLine)
    {
        // The thickness is clamped to at least 1, so the line's bounding rectangle never has zero
        // width.
        var axisLinethickness = System.Math.Max(axisVisual.Style.LineThickness, 1);

        var top = space.Bounds.Top; // from top to bottom
        var bottom = space.Bounds.Bottom;
        var (left, intersection) = GetPlacementPosition(space);
        var start = new Point(left, top);
        var end = new Point(left, bottom);
        // The origo line points exist only when GetPlacementPosition returned an intersection.
        var origoLineStart = intersection is null ? (Point?)null : new Point(intersection.Value, top);
        var origoLineEnd = intersection is null ? (Point?)null : new Point(intersection.Value, bottom);
        var ticks = ArrangeTicks(space, axisVisual);

        var labels = ArrangeLabels(space, axisVisual, ticks);
        var map = PlotArrangeMap.Create(labels);

        var labelBoundingBox = map.CalculateBoundingBox();
        // The rectangle is centred on the axis line, so a thickness of 2 at left 50 starts at x
        // 49. It is then widened to 10 on the left side and joined with the labels' bounding box.
        var labelRenderOptimizedBoundingBox = new Rectangle(left - axisLinethickness / 2, top - axisLinethickness / 2, axisLinethickness, bottom - top + axisLinethickness)
            .Pipe(x => AxisModule.GrowAxisBoundsToWidth(x, width: 10d, Position.Left))
            .SurroundingRectangle(labelBoundingBox);

        if (origoLine is not null && origoLineStart.HasValue && origoLineEnd.HasValue)
        {
            var origoLineElement = new OrigoLineMapElement(origoLine, origoLineStart.Value, origoLineEnd.Value, ChartDirection.Horizontal);
            map = map.Add(origoLineElement);
        }

        var gapGizmoData = GapGizmoData.TryCreate(plotPackage, vector, categoryAxis);
        // ClusteredGapGizmoData is built from the gap data just created.
        var mapElement = new DateAxisMapElement(axisVisual.Identifier.NodeKey, categoryAxis, start, end, labelRenderOptimizedBoundingBox, ChartDirection.Vertical, axisVisual, axisLinethickness, ticks, gapGizmoData, ClusteredGapGizmoData.TryCreate(plotPackage, vector, gapGizmoData));
        return map.Add(mapElement);
    }

    /// <summary>
    /// Creates one label per pruned interval, to the left of the offset and at the interval's
    /// vertical midpoint. It thins the labels with ModuloLabels and returns all labels so far plus
    /// the next level's offset.
    /// </summary>
    private static (IEnumerable<LabelMapElement> Labels, double LabelOffset) ArrangeLabelLevel(IDateAxisPlotSpace space, IDateAxisVisual axisVisual, IEnumerable<LabelMapElement> alreadyMadeLabels, double offset, DateAxisLevel level, ImmutableArray<DateAxisMapElement.Tick> ticks)
    {
        var labelTemplate = axisVisual.LabelTemplate;
        var (intervals, intervalCount, intervalHeight) = PruneIntervals(level, space);
        var labeledIntervalsLength = 0;
        var labeledIntervals = Array.Empty<LabeledInterval>();
        // Rent may return a larger array than requested, so only the first labeledIntervalsLength
        // entries are used. They are copied into an exact-size array before the buffer is returned
        // and cleared.
        var labeledIntervalsBuffer = System.Buffers.ArrayPool<LabeledInterval>.Shared.Rent(intervalCount);
        try
        {
            foreach (var interval in intervals)
            {
                var chartLabel = labelTemplate.CreateLabel(interval.Center, level);
                if (chartLabel is null) continue;
                // The cast makes the midpoint a double; for example, Start 10 and End 15 give
                // 12.5.
                var labelMapElement = chartLabel.CreateLabelPoint(new Point(offset, ((double)interval.Start + interval.End) / 2), LabelPosition.Left, (Thickness)2.0);
                if (labelMapElement is not null)
                    labeledIntervalsBuffer[labeledIntervalsLength++] = new LabeledInterval(interval, labelMapElement);
            }

            labeledIntervals = new LabeledInterval[labeledIntervalsLength];
            labeledIntervalsBuffer.AsSpan(0, labeledIntervalsLength).CopyTo(labeledIntervals);
        }
        finally
        {
            System.Buffers.ArrayPool<LabeledInterval>.Shared.Return(labeledIntervalsBuffer, clearArray: true);
        }
        var labels = ModuloLabels(labeledIntervals, space, alreadyMadeLabels, level, ticks, intervalHeight);
        // The new offset is the smallest left edge among the kept labels, such as 40 for labels
        // whose left edges are 40 and 44. If no label is kept, the offset stays as it was.
        var maxLabelOffset = labels.Select(x => x.Bounds.Left).DefaultIfEmpty(offset).Min();
        // With legacy tick marks, the next level starts 2 units to the right of that edge.
        if (space.IsLegacyTickMarks()) maxLabelOffset += 2;
        return (alreadyMadeLabels.Concat(labels), maxLabelOffset);
    }

    private static IEnumerable<LabelMapElement> ArrangeLabels(IDateAxisPlotSpace space, IDateAxisVisual axisVisual, ImmutableArray<DateAxisMapElement.Tick> ticks)
    {
        var labelVisibility = axisVisual.LabelVisibility;

        // The first level starts 2.5 units left of the axis line, which sits at Bounds.Left minus
        // the minimum auxiliary spacing, the same as in GetPlacementPosition.
        var initialOffset = (space.Bounds.Left - 2.5) - space.AuxiliarySpacing.Minimum;
        return DateAxisLevel.All().Where(labelVisibility.Has).Reverse() // Reversed order so that the levels are drawn start from biggest
            .Aggregate((Labels: Enumerable.Empty<LabelMapElement>(), Offset: initialOffset), (a, y) => ArrangeLabelLevel(space, axisVisual, a.Labels, a.Offset, y, ticks))
            .Labels;
    }

    /// <summary>
    /// Returns the length of the longest tick whose position lies within the label's top and
    /// bottom, inclusive, or 0 when none does.
    /// </summary>
    private static double FindLongestOverlappingTickmark(LabelMapElement label, ImmutableArray<DateAxisMapElement.Tick> ticks)
    {
        return ticks
            .Where(x => x.Position >= label.Bounds.Top && x.Position <= label.Bounds.Bottom)
            .Select(x => x.Length)
            .DefaultIfEmpty(0)
            .Max();
    }

    private static IEnumerable<DateAxisLevel> GetEnabledLevels(IDateCategoryAxisGranularity? granularity)
    {
        if (granularity is ManualDateCategoryAxisGranularity manual)
            return manual.EnabledLevels();
        // Automatic granularity measures only the Year level, although Measure counts two levels
        // for tick spacing.
        return [DateAxisLevel.Year];
    }

    /// <summary>
    /// The axis always sits at the left bound. An intersection is returned only when the origo X
    /// lies between the left and right bounds and is not close to the axis line itself.
    /// </summary>
    private static (double LeftPos, double? Intersection) GetPlacementPosition(IDateAxisPlotSpace space)
    {
        var intersection = space.Origo.X;

        var left = space.Bounds.Left - space.AuxiliarySpacing.Minimum;
        var leftBound = space.Bounds.Left - space.AuxiliarySpacing.Minimum;
        var rightBound = space.Bounds.Right;

        double? origoLineIntersection;

        if (intersection.LessThan(leftBound)
            || intersection.GreaterThan(rightBound)
            || intersection.IsCloseTo(left))
            origoLineIntersection = null;
        else
            origoLineIntersection = intersection; // We also pass the intersection

        return (left, origoLineIntersection);
    }

    private static SpacingData MeasureLabels(DateCategoryAxisDefinition dateAxisDefinition, DateCategoryAxisConfiguration configuration)
    {
        // Category values outside the configured min and max are dropped. If none remain, the
        // definition's MaxValue is used, so min and max are equal.
        var (minValue, maxValue) = dateAxisDefinition.CategoryValues
            .ExceptNulls()
            .Where(x => x >= configuration.MinValue!.Value && x <= configuration.MaxValue!.Value)
            .DefaultIfEmpty(dateAxisDefinition.MaxValue!.Value).MinMax();

        var noOfLabelLevels = GetEnabledLevels(dateAxisDefinition.Granularity);

        var firstLabelSize = noOfLabelLevels.Select(measureLevel => dateAxisDefinition.LabelTemplate.CreateLabel(minValue, measureLevel)?.Size ??
                                                                        Size.Empty).DefaultIfEmpty(Size.Empty);
        var lastValueLabelSize = noOfLabelLevels.Select(measureLevel => dateAxisDefinition.LabelTemplate.CreateLabel(maxValue, measureLevel)?.Size ??
                                                                            Size.Empty).DefaultIfEmpty(Size.Empty);

        // Each level adds its width plus 2.5, so label widths of 30 and 20 give 55.
        var sumWidth = firstLabelSize.Aggregate(0.0, (a, x) => a += (x.Width + 2.5)); // Cumulative width
        // DefaultIfEmpty above guarantees at least one size, so Max never runs on an empty
        // sequence.
        var maxFirstHeight = firstLabelSize.Select(x => x.Height).Max(); // Single value only expected
        var maxSecondHeight = lastValueLabelSize.Select(x => x.Height).Max(); // Height value may vary between the axis levels

        return new SpacingData(sumWidth, maxFirstHeight, 0, maxSecondHeight);
    }

    private static SpacingData MeasureTickmarks(int noOfLabelLevels, ICategoryAxisVisual axisVisual)
    {
        // Only outside tick marks reserve width: 3.0 plus 2.5 for each label level, otherwise 0.
        return new SpacingData(axisVisual.Style.TickMarkPosition == Enums.TickmarkPosition.Outside
            ? 3.0 + (2.5 * noOfLabelLevels) // initial spacing + taking to account the labels size that may vary if they are visible or not, so defaulted to maximum values.
            : 0.0, 0, 0, 0);
    }

    /// <summary>
    /// In legacy mode, labels are kept if they fit within the interval height or that height is
    /// about zero. Failing that, Year labels are kept only every tenth year and only if their total
    /// height fits; otherwise the level shows no labels. In the other mode, labels are reduced and,
    /// for the first level only, moved left by the longest tick that overlaps any of them.
    /// </summary>
    private static IEnumerable<LabelMapElement> ModuloLabels(IEnumerable<LabeledInterval> labeledIntervals, IDateAxisPlotSpace space, IEnumerable<LabelMapElement> alreadyMadeLabels, DateAxisLevel level, ImmutableArray<DateAxisMapElement.Tick> ticks, double intervalHeight)
    {
        var labeled = labeledIntervals;
        if (space.IsLegacyTickMarks())
        {
            // With no labels, the -1 default plus 1 gives a height of 0, which takes the
            // ReduceLabels branch whenever intervalHeight is not negative.
            var maxLabelHeight = labeled.Select(x => x.Label.Bounds.Height).DefaultIfEmpty(-1).Max() + 1;
            if (intervalHeight.IsCloseTo(0) || maxLabelHeight <= intervalHeight)
                return ReduceLabels(labeled, level, space.Bounds.Height, false);

            if (level == DateAxisLevel.Year)
            {
                var yearlyLabels = labeled.Where(x => level.Modulo(10, x.Interval.Center) == 0).Select(x => x.Label);
                if (yearlyLabels.Sum(x => x.Bounds.Height) <= space.Bounds.Height)
                    return yearlyLabels;
            }

            return Enumerable.Empty<LabelMapElement>();
        }

        var result = ReduceLabels(labeled, level, space.Bounds.Height, false);
        if (!alreadyMadeLabels.Any())
        {
            // DefaultIfEmpty() yields 0.0 when no labels remain, which leaves them unshifted.
            var tickmarkOffset = result.Select(x => FindLongestOverlappingTickmark(x, ticks)).DefaultIfEmpty().Max();
            if (tickmarkOffset > 0) result = result.Select(x => x.Offset(new Vector(-tickmarkOffset, 0)));
        }
        return result;
    }
}
