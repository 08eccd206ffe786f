/*
 * Lays out and measures a horizontal date category axis along the bottom of a plot space. Arrange
 * builds tick positions and stacked label rows, adds an optional origin line, and merges a
 * DateAxisMapElement plus its labels into the incoming arrange map. Measure estimates the spacing
 * the axis needs by summing tickmark length, the label sizes for the first and last visible dates,
 * and an optional title. Label rows are stacked level by level: each ArrangeLabelLevel call starts
 * at the bottom edge reached by the previous one. A plot configuration flag, read from the syntax
 * tree root, selects legacy tick placement and slightly different vertical padding.
 */
using Dratanor.Foundation;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Spaces;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Rendering;
using System.Buffers;
using System.Collections.Immutable;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.PlotRendering.Modules;
using static Dratanor.Oak.Core.Chart.PlotConfiguration;
using static Dratanor.Oak.Core.PlotRendering.Modules.AxisModule;
using static Dratanor.Oak.Core.PlotRendering.Modules.AxisTitleModule;
using static Dratanor.Oak.Core.PlotRendering.Modules.DateAxisArrangeModule;
using static Dratanor.Oak.Core.PlotRendering.Modules.DateAxisModule;

namespace Dratanor.Oak.Core.PlotRendering.Components;

public static class DateAxisHorizontalComponent
{
    /// <summary>
    /// When there is no bottom visual the incoming map is returned unchanged; otherwise only the
    /// bottom visual is passed on to ArrangeAxis.
    /// </summary>
    public static IPlotArrangeMap Arrange(
        PlotArrangePackage plotPackage,
        PlotVectorHorizontal vector,
        DateCategoryAxis categoryAxis,
        IDateAxisPlotSpace space,
        IDateAxisVisual? bottom,
        IDateAxisVisual? top,
        GridlineVisual? origoline,
        IPlotArrangeMap arrangeMap)
    {
        if (bottom is null)
        {
            return arrangeMap;
        }

        return ArrangeAxis(plotPackage, vector, categoryAxis, space, bottom, origoline, arrangeMap);
    }

    /// <summary>
    /// Returns SpacingData.Empty unless the visual is a CategoryAxisVisual carrying a date
    /// configuration. Manual granularity counts its enabled levels, and any other granularity is
    /// treated as two levels. That count drives the tickmark length and decides whether labels are
    /// measured at all.
    /// </summary>
    public static SpacingData Measure(DateCategoryAxisDefinition dateAxisDefinition, ICategoryAxisVisual axisVisual)
    {
        if (axisVisual is not CategoryAxisVisual { Configuration: DateCategoryAxisConfiguration configuration })
        {
            return SpacingData.Empty;
        }

        var noOfLabelLevels = 0;
        if (dateAxisDefinition.Granularity is ManualDateCategoryAxisGranularity mGranularity)
        {
            noOfLabelLevels = mGranularity.EnabledLevelsCount();
        }
        else
        {
            noOfLabelLevels = 2;
        }

        var tickmarkSpacing = MeasureTickmarks(noOfLabelLevels, axisVisual);

        // With zero enabled levels, label measurement is skipped, so only tickmarks and the title
        // contribute.
        if (noOfLabelLevels != 0)
        {
            tickmarkSpacing = tickmarkSpacing.Sum(MeasureLabels(dateAxisDefinition, axisVisual, configuration));
        }

        if (axisVisual is CategoryAxisVisual { AxisTitle: var titleVisual } && titleVisual is not null)
        {
            tickmarkSpacing = tickmarkSpacing.Sum(titleVisual.MeasureAxisTitle(Position.Bottom, 6d));
        }

        return tickmarkSpacing;
    }

    static IPlotArrangeMap ArrangeAxis(
        PlotArrangePackage plotPackage,
        PlotVectorHorizontal vector,
        DateCategoryAxis categoryAxis,
        IDateAxisPlotSpace space,
        IDateAxisVisual axisVisual,
        GridlineVisual? origoLine,
        IPlotArrangeMap arrangeMap)
    {
        // The thickness is clamped to at least 1, so the axis bounding box keeps a nonzero height;
        // for example, a style thickness of 0.5 becomes 1.
        var lineThickness = Math.Max(axisVisual.Style.LineThickness, 1);

        var left = space.Bounds.Left;
        var right = space.Bounds.Right;

        // The axis line always sits at the plot bottom plus the minimum auxiliary spacing. An
        // origin offset is returned only when the origin lies strictly away from that line and
        // inside the vertical range.
        var (normalOffset, origoOffset) = GetPlacementPosition(space);

        var mapStart = new Point(left, normalOffset);
        var mapEnd = new Point(right, normalOffset);

        IEnumerable<LabelMapElement> labels;
        ImmutableArray<DateAxisMapElement.Tick> ticks;
        // The same flag also goes to ArrangeLabels, where it changes the starting padding, the
        // per-level minimum height and the tickmark offset of the first row.
        if (UseLegacyDateAxisLayoutFeatureFlagEnabled(axisVisual))
        {
            ticks = ArrangeTicksLegacy(space, axisVisual);

            labels = ArrangeLabels(space, axisVisual, ticks, true);
        }
        else
        {
            ticks = ArrangeTicks(space, axisVisual);

            labels = ArrangeLabels(space, axisVisual, ticks, false);
        }

        var map = PlotArrangeMap.Create(labels);
        var labelBounds = map.CalculateBoundingBox();
        // The rectangle is centred vertically on the axis line and is lineThickness tall, then
        // grown to 10 toward the bottom and united with the label bounds. For example, left 0,
        // right 100, offset 50 and thickness 2 give (-1, 49, 102, 2) before growth.
        var boundingBox = new Rectangle(left - lineThickness / 2, normalOffset - lineThickness / 2, right - left + lineThickness, lineThickness)
            .Pipe(x => x.GrowAxisBoundsToHeight(10, Position.Bottom))
            .SurroundingRectangle(labelBounds);

        // The origin line is added to arrangeMap directly, while the axis element goes into the
        // local label map. Both branches derive the gap data from the package, vector and axis,
        // and the clustered gap data from that gap data.
        if (origoLine is not null && origoOffset != null)
        {
            var origoStartPoint = new Point(left, origoOffset.Value);
            var origoEndPoint = new Point(right, origoOffset.Value);
            var origoLineMap = new OrigoLineMapElement(origoLine, origoStartPoint, origoEndPoint, ChartDirection.Horizontal);
            arrangeMap = arrangeMap.Add(origoLineMap);

            var gapData = GapGizmoData.TryCreate(plotPackage, vector, categoryAxis);
            var clusteredGapGizmoData = ClusteredGapGizmoData.TryCreate(plotPackage, vector, gapData);
            var map2 = new DateAxisMapElement(axisVisual.Identifier.NodeKey, categoryAxis, mapStart, mapEnd, boundingBox, ChartDirection.Horizontal, axisVisual, lineThickness, ticks, gapData, clusteredGapGizmoData);
            map = map.Add(map2);
        }
        else
        {
            var gapData = GapGizmoData.TryCreate(plotPackage, vector, categoryAxis);
            var map2 = new DateAxisMapElement(axisVisual.Identifier.NodeKey, categoryAxis, mapStart, mapEnd, boundingBox, ChartDirection.Horizontal, axisVisual, lineThickness, ticks, gapData, ClusteredGapGizmoData.TryCreate(plotPackage, vector, gapData));
            map = map.Add(map2);
        }

        return arrangeMap.Merge(map);
    }

    /// <summary>
    /// Creates one label per pruned interval, with its top at offset. It filters them through
    /// ModuloLabels, then returns the accumulated labels and the bottom edge that the next level
    /// starts from.
    /// </summary>
    static (IEnumerable<LabelMapElement> Labels, double Height) ArrangeLabelLevel(
        IDateAxisPlotSpace space,
        IDateAxisVisual axisVisual,
        IEnumerable<LabelMapElement> alreadyMadeLabels,
        double offset,
        DateAxisLevel level,
        ImmutableArray<DateAxisMapElement.Tick> ticks,
        bool legacyFeatureFlag)
    {
        var labelTemplate = axisVisual.LabelTemplate;

        var (intervals, count, intervalWidth) = PruneIntervals(level, space);
        var p = 0;
        var labeledIntervals = new LabeledInterval[0];
        // The rented array can be longer than count, so p tracks how many slots are filled and
        // only that prefix is copied out. The array is cleared on return, so the pool keeps no
        // label references.
        var farts = ArrayPool<LabeledInterval>.Shared.Rent(count);

        try
        {
            foreach (var inverval in intervals)
            {
                // The label text comes from the interval centre, and its x position is the
                // midpoint of Start and End. Intervals that yield no label or no label point are
                // skipped, which keeps p at or below count.
                var label = labelTemplate.CreateLabel(inverval.Center, level);
                if (label is null)
                {
                    continue;
                }

                var map = LabelMapElementModule.CreateLabelPoint(label, new Point((inverval.Start + (double)inverval.End) / 2, offset), LabelPosition.Below);
                if (map is null)
                {
                    continue;
                }

                farts[p++] = new LabeledInterval(inverval, map);
            }

            labeledIntervals = new LabeledInterval[p];
            farts.AsSpan(..p).CopyTo(labeledIntervals);
        }
        finally
        {
            ArrayPool<LabeledInterval>.Shared.Return(farts, true);
        }

        var bordinos = ModuloLabels(labeledIntervals, space, alreadyMadeLabels, level, ticks, intervalWidth, legacyFeatureFlag);

        // The height is the lowest bottom among the kept labels. If every label was dropped it
        // stays at offset, so the next level starts at the same y.
        var totalHeight = bordinos
            .Select(x => x.Bounds.Bottom)
            .DefaultIfEmpty(offset)
            .Max();

        if (space.IsLegacyTickMarks())
        {
            totalHeight += 2;
        }

        // With the flag set, each level takes at least 4 units; for example, offset 100 with no
        // labels yields 104.
        if (legacyFeatureFlag)
        {
            totalHeight = Math.Max(totalHeight, offset + 4);
        }

        var labels = alreadyMadeLabels.Concat(bordinos);

        return (labels, totalHeight);
    }

    /// <summary>
    /// Visible levels are taken in reverse order of DateAxisLevel.All, and each level receives the
    /// height reached by the previous one. Rows start at the plot bottom plus the minimum auxiliary
    /// spacing, with 2 more when the legacy flag is off.
    /// </summary>
    static IEnumerable<LabelMapElement> ArrangeLabels(IDateAxisPlotSpace space, IDateAxisVisual axisVisual, ImmutableArray<DateAxisMapElement.Tick> ticks, bool legacyFeatureFlag)
    {
        var labelTemplate = axisVisual.LabelTemplate;
        var visibility = axisVisual.LabelVisibility;

        var labelHeight = space.Bounds.Bottom + space.AuxiliarySpacing.Minimum;

        if (!legacyFeatureFlag) 
            labelHeight += 2;

        var arrangedLabels = DateAxisLevel
            .All()
            .Where(visibility.Has)
            .Reverse()
            .Aggregate((Labels: Enumerable.Empty<LabelMapElement>(), Height: labelHeight), (accumulated, x) => ArrangeLabelLevel(space, axisVisual, accumulated.Labels, accumulated.Height, x, ticks, legacyFeatureFlag))
            .Labels;

        return arrangedLabels;
    }

    /// <summary>
    /// Returns the longest tick whose position falls within the label's left and right edges
    /// inclusive, or 0 when none do.
    /// </summary>
    static double FindLongestOverlappingTickmark(LabelMapElement label, ImmutableArray<DateAxisMapElement.Tick> ticks)
    {
        return ticks
            .Where(x => x.Position >= label.Bounds.Left && x.Position <= label.Bounds.Right)
            .Select(x => x.Length)
            .DefaultIfEmpty(0)
            .Max();
    }

    /// <summary>
    /// Only manual granularity yields several levels; any other granularity measures just the Year
    /// level.
    /// </summary>
    static IEnumerable<DateAxisLevel> GetEnabledLevels(IDateCategoryAxisGranularity granularity)
    {
        if (granularity is ManualDateCategoryAxisGranularity manual)
        {
            return manual.EnabledLevels();
        }

        return new[] { DateAxisLevel.Year };
    }

    /// <summary>
    /// For example, with bottom 200, minimum auxiliary spacing 5 and top 0, the normal offset is
    /// 205. An origin at 150 is returned as 150, while an origin at 205 or at 300 gives null.
    /// </summary>
    static (double NormalPosition, double? OrigoPosition) GetPlacementPosition(IDateAxisPlotSpace space)
    {
        var origoOffset = space.Origo.Y;
        var normalOffset = space.Bounds.Bottom + space.AuxiliarySpacing.Minimum;
        var upperLimit = space.Bounds.Bottom + space.AuxiliarySpacing.Minimum;
        var lowerLimit = space.Bounds.Top;

        if (origoOffset.LessThan(lowerLimit) || origoOffset.GreaterThan(upperLimit))
        {
            return (normalOffset, null);
        }

        if (origoOffset.IsCloseTo(normalOffset))
        {
            return (normalOffset, null);
        }

        return (normalOffset, origoOffset);
    }

    /// <summary>
    /// Uses the smallest and largest category values inside the configured range; when none fall
    /// inside, both take the definition's MaxValue. The first value's labels set the left spacing
    /// and the height, and the last value's labels set the right spacing. Each side is at least the
    /// line thickness.
    /// </summary>
    static SpacingData MeasureLabels(DateCategoryAxisDefinition dateAxisDefinition, ICategoryAxisVisual axisVisual, DateCategoryAxisConfiguration configuration)
    {
        var (minValue, maxValue) = dateAxisDefinition.CategoryValues
            .ExceptNulls()
            .Where(x => x >= configuration.MinValue.Value && x <= configuration.MaxValue.Value)
            .DefaultIfEmpty(dateAxisDefinition.MaxValue.Value)
            .MinMax();

        var measures = GetEnabledLevels(dateAxisDefinition.Granularity);
        var minMeasures = measures
            .Select(measureLevel => dateAxisDefinition.LabelTemplate.CreateLabel(minValue, measureLevel)?.Size ?? Size.Empty)
            .DefaultIfEmpty(Size.Empty);
        var maxMeasures = measures
            .Select(measureLevel => dateAxisDefinition.LabelTemplate.CreateLabel(maxValue, measureLevel)?.Size ?? Size.Empty)
            .DefaultIfEmpty(Size.Empty);

        // Each level adds its label height plus 2; for example, levels 12 and 14 tall give 12 + 2
        // + 14 + 2 = 30.
        var height = minMeasures
            .Aggregate(0d, (a, x) => a += x.Height + 2);
        var longestMinLabel = minMeasures
            .Select(x => x.Width)
            .Max();
        var longestMaxLabel = maxMeasures
            .Select(x => x.Width)
            .Max();

        var left = Math.Max(longestMinLabel, axisVisual.Style.LineThickness);
        var right = Math.Max(longestMaxLabel, axisVisual.Style.LineThickness);

        return new SpacingData(left, 0, right, height);
    }

    static SpacingData MeasureTickmarks(int noOfLabelLevels, ICategoryAxisVisual axisVisual)
    {
        // Only outside tickmarks take space: 3 plus 2.5 per label level, so two levels need 8.
        var length = axisVisual.Style.TickMarkPosition == Enums.TickmarkPosition.Outside
                    ? 3 + (2.5 * noOfLabelLevels)
                    : 0;

        return new SpacingData(0, 0, 0, length);
    }

    static IEnumerable<LabelMapElement> ModuloLabels(IEnumerable<LabeledInterval> labeledIntervals, IDateAxisPlotSpace space, IEnumerable<LabelMapElement> alreadyMadeLabels, DateAxisLevel level, ImmutableArray<DateAxisMapElement.Tick> ticks, double intervalWidth, bool legacyFeatureFlag)
    {
        IEnumerable<LabelMapElement> bordinos;
        // For legacy tick marks, labelWidthMax is the widest label plus 1, or 0 when there are no
        // labels. If every label fits its interval, or the interval width is about zero, labels
        // are only reduced. Otherwise the Year level keeps every tenth year if their summed widths
        // fit the plot width, and every other case drops the whole level.
        if (space.IsLegacyTickMarks())
        {
            var labelWidthMax = labeledIntervals
                .Select(x => x.Label.Bounds.Width)
                .DefaultIfEmpty(-1)
                .Max() + 1;

            if (intervalWidth.IsCloseTo(0) || labelWidthMax <= intervalWidth)
            {
                return ReduceLabels(labeledIntervals, level, space!.Bounds.Width, true);
            }

            if (level == DateAxisLevel.Year)
            {
                var labels = labeledIntervals
                    .Where(x => level.Modulo(10, x.Interval.Center) == 0)
                    .Select(x => x.Label);

                if (labels.Sum(x => x.Bounds.Width) <= space!.Bounds.Width)
                {
                    return labels;
                }
            }

            return Enumerable.Empty<LabelMapElement>();
        }

        bordinos = ReduceLabels(labeledIntervals, level, space.Bounds.Width, true);

        if (!alreadyMadeLabels.Any() && !legacyFeatureFlag)
        {
            // Only the first row is shifted, and only when the legacy flag is off. It moves down
            // by the longest tick under any of its labels, so the ticks clear the labels; later
            // rows already start below it.
            var tickmarkOffset = bordinos
            .Select(x => FindLongestOverlappingTickmark(x, ticks))
            .DefaultIfEmpty(0)
            .Max();

            if (tickmarkOffset > 0)
            {
                bordinos = bordinos
                    .Select(x => x.Offset(new Vector(0, tickmarkOffset)));
            }
        }

        return bordinos;
    }

    /// <summary>
    /// Reads the first IPlotSyntaxAnnotation below the root of the visual's node key, and returns
    /// false when there is none or it carries no annotation.
    /// </summary>
    static bool UseLegacyDateAxisLayoutFeatureFlagEnabled(IDateAxisVisual axisVisual)
    {
        var childeren = axisVisual.Identifier.NodeKey
            .GetRoot()
            .GetDescendents<IPlotSyntaxAnnotation>();

        var plotAnnotation = childeren
            .FirstOrDefault();

        if (plotAnnotation?.Annotation is null)
        {
            return false;
        }

        return plotAnnotation.Annotation.PlotConfiguration.UseLegacyDateAxisLayout;
    }
}
