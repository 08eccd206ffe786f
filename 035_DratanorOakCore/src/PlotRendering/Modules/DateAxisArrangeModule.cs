/*
 * Computes tick marks and chooses which labels to show on a date axis. The visible levels are
 * taken from DateAxisLevel.All(), filtered by the axis's tickmark visibility flags and reversed.
 * Each level's interval boundaries become ticks, leaving out boundaries that are clipped.
 * PruneIntervals measures the average interval width and drops narrow intervals once there are
 * more than four. ReduceLabels picks a routine by level; each routine thins the labels with a
 * growing modulus until their combined size fits maxSize.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Spaces;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

public static class DateAxisArrangeModule
{
    /// <summary>
    /// Tick lengths are in the same units as positions. ArrangeTicks adds c_incrementalTickLenth
    /// for each level index, so index 2 gives 3 + 2 * 2.5 = 8.
    /// </summary>
    public const double
        c_baseTickLength = 3,
        c_incrementalTickLenth = 2.5,
        c_verticalLabelSpace = 2.5,
        c_horizontalLabelSpace = 2;
    
    public static ImmutableArray<DateAxisMapElement.Tick> ArrangeTicksLegacy(
        IDateAxisPlotSpace space,
        IDateAxisVisual axisVisual)
    {
        // hasMultipleLevels is worked out once from the lazy levels sequence, so every level gets
        // the same flag. It is true when two or more levels are visible.
        var tickVisibillity = axisVisual.TickmarkVisibility;
        var levels = DateAxisLevel.All().Where(tickVisibillity.Has).Reverse();
        return levels
            .SelectMany(level =>
                ArrangeTicksLevelLegacy(space, level, levels.Skip(1).Any()))
            .ToImmutableArray();
    }
    
    public static ImmutableArray<DateAxisMapElement.Tick> ArrangeTicks(
        IDateAxisPlotSpace space,
        IDateAxisVisual axisVisual)
    {
        var tickVisibillity = axisVisual.TickmarkVisibility;
        // Where keeps only the levels whose flag is set in the visibility value, and Reverse flips
        // the order given by All().
        var levels = DateAxisLevel.All().Where(tickVisibillity.Has).Reverse();
        // index is the position in the reversed sequence. The first level gets the base length and
        // each later level is 2.5 longer.
        return levels
            .SelectMany((level, index) =>
                ArrangeTicksLevel(space, level, index))
            .ToImmutableArray();
    }
    
    /// <summary>
    /// Year ticks get 3 * 3 - 1 = 8 when several levels are visible. Every other case gets 3.
    /// </summary>
    public static double GetTickMarkLength(
        DateAxisLevel level, 
        bool hasMultipleLevels) =>
        hasMultipleLevels && level == DateAxisLevel.Year
            ? c_baseTickLength * 3 - 1
            : c_baseTickLength;

    public static (IEnumerable<DateAxisModule.Interval> Items, int Count, double AverageItemDistance) 
        PruneIntervals(
            DateAxisLevel level,
            IDateAxisPlotSpace space)
    {
        // rawItems is enumerated here and again by whoever reads the result. The returned Count is
        // taken before the filter below, so it counts items that may be dropped.
        var rawItems = space.LevelIntervals(level);
        var count = 0;
        var itemDistanceSum = 0d;
        foreach (var item in rawItems)
        {
            itemDistanceSum += item.End.Position - item.Start.Position;
            count++;
        }
        
        // Abs keeps the average positive when positions decrease along the axis, which makes the
        // item sums negative. With no items the average is 0.
        var averageItemDistance = count != 0 
            ? Math.Abs(itemDistanceSum / count) 
            : 0;
        
        if (count > 4)
        {
            // Remove items that are overlapping the left edge of the PlotArea in "close" proximity
            var halfAverageSize = 0.5 * averageItemDistance;
            // An interval whose End minus Start is below half the average is dropped. For example,
            // with an average of 20, an interval of width 8 falls under the limit of 10 and is
            // removed.
            rawItems = rawItems.Where(x => 
                (x.End - x.Start) >= halfAverageSize);
        } 
        
        return (rawItems, count, averageItemDistance);
    }

    public static IEnumerable<LabelMapElement> ReduceLabels(
        IEnumerable<LabeledInterval> labeledIntervals,
        DateAxisLevel level,
        double maxSize,
        bool isHorizontal)
    {
        // Day, Month and Quarters have their own routines, and every other level falls through to
        // ReduceLabelsDefault.
        if (level == DateAxisLevel.Day)
        {
            return ReduceDayLabels(
                labeledIntervals, 
                maxSize, 
                isHorizontal);
        }

        if (level == DateAxisLevel.Month)
        {
            return ReduceMonthLabels(
                labeledIntervals, 
                maxSize, 
                isHorizontal);
        }

        if (level == DateAxisLevel.Quarters)
        {
            return ReduceQuarterLabels(
                labeledIntervals, 
                level, 
                maxSize, 
                isHorizontal);
        }
        
        return ReduceLabelsDefault(
            labeledIntervals, 
            level, 
            maxSize, 
            isHorizontal);
    }
    
    private static IEnumerable<DateAxisMapElement.Tick> ArrangeTicksLevelLegacy(
        IDateAxisPlotSpace space, 
        DateAxisLevel level,
        bool hasMultipleLevels) =>
        space.LevelIntervals(level)
            .SelectMany(x => new[] { x.Start, x.End })
            .Where(x => x.ClippingLocation == ClippingLocation.None)
            .Select(x => new DateAxisMapElement.Tick(x, GetTickMarkLength(level, hasMultipleLevels)));
    
    /// <summary>
    /// Distinct by Position keeps one tick where boundaries coincide, such as the End of one
    /// interval and the Start of the next.
    /// </summary>
    private static IEnumerable<DateAxisMapElement.Tick> ArrangeTicksLevel(
        IDateAxisPlotSpace space,
        DateAxisLevel level,
        int levelIndex) =>
        space.LevelIntervals(level)
            .SelectMany(x => new[] { x.Start, x.End })
            .Where(x => x.ClippingLocation == ClippingLocation.None)
            .Distinct(x => x.Position)
            .Select(x => new DateAxisMapElement.Tick(x, c_baseTickLength + levelIndex * c_incrementalTickLenth));

    private static IEnumerable<LabelMapElement> ReduceLabelsDefault(
        IEnumerable<LabeledInterval> labeledIntervals,
        DateAxisLevel level,
        double maxSize,
        bool isHorizontal)
    {
        // mod 1 keeps every interval whose level modulo is 0. The first mod whose summed label
        // width or height is at most maxSize, or close to it, wins. If none up to 19 fits, no
        // labels are returned. result is lazy, so the filter runs again for Sum and for the
        // caller.
        for (var mod = 1; mod < 20; mod++)
        {
            var result = labeledIntervals.Where(x => level.Modulo(mod, x.Interval.Center) == 0)
                .Select(x => x.Label);

            if ((isHorizontal
                    ? result.Sum(x => x.Bounds.Width)
                    : result.Sum(x => x.Bounds.Height))
                .IsLessThanOrCloseTo(maxSize))
            {
                return result;
            }
        }

        return [];
    }
    
    private static IEnumerable<LabelMapElement> ReduceDayLabels(
        IEnumerable<LabeledInterval> labeledIntervals,
        double maxSize,
        bool isHorizontal)
    {
        for (var mod = 1; mod < 20; mod++)
        {
            // Keeps the days of the month that divide evenly by mod. mod 2 keeps days 2, 4, 6 and
            // so on.
            var result = labeledIntervals.Where(x => x.Interval.Center.Day % mod == 0).Select(x => x.Label);

            if ((isHorizontal
                    ? result.Sum(x => x.Bounds.Width)
                    : result.Sum(x => x.Bounds.Height))
                .IsLessThanOrCloseTo(maxSize))
            {
                return result;
            }
        }

        return [];
    }
    
    private static IEnumerable<LabelMapElement> ReduceMonthLabels(
        IEnumerable<LabeledInterval> labeledIntervals,
        double maxSize,
        bool isHorizontal)
    {
        for (var mod = 1; mod < 20; mod++)
        {
            // Subtracting 1 makes January always pass. mod 3 keeps January, April, July and
            // October.
            var result = labeledIntervals.Where(x => (x.Interval.Center.Month - 1) % mod == 0).Select(x => x.Label);

            if ((isHorizontal
                    ? result.Sum(x => x.Bounds.Width)
                    : result.Sum(x => x.Bounds.Height))
                .IsLessThanOrCloseTo(maxSize))
            {
                return result;
            }
        }

        return [];
    }
    
    private static IEnumerable<LabelMapElement> ReduceQuarterLabels(
        IEnumerable<LabeledInterval> labeledIntervals,
        DateAxisLevel level,
        double maxSize,
        bool isHorizontal)
    {
        for (var mod = 1; mod < 20; mod++)
        {
            var result = labeledIntervals.Where(x => level.Modulo(mod, x.Interval.Center) == 0)
                .Select(x => x.Label);

            if ((isHorizontal
                    ? result.Sum(x => x.Bounds.Width)
                    : result.Sum(x => x.Bounds.Height))
                .IsLessThanOrCloseTo(maxSize))
            {
                return result;
            }
        }

        return [];
    }
    
    /// <summary>
    /// Pairs an interval with its label. The interval's Center date decides whether the label
    /// survives reduction.
    /// </summary>
    public sealed record LabeledInterval(
        DateAxisModule.Interval Interval,
        LabelMapElement Label);
}
