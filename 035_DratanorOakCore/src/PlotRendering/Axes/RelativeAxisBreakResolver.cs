/*
 * Works out the two values that bound a requested axis break, one below and one above it, for
 * category, stacked, 100% stacked, waterfall and value-space charts. The plain category overload
 * picks the nearest data values on either side of the break. The stacked and waterfall overloads
 * instead turn their data into virtual segments, which are (lower, upper) intervals of value that
 * bars or gaps occupy, and pass them to CreateAxisBreakFromSegments, which keeps the segments that
 * cross the break. Stacked and 100% stacked data share the private array Resolve, and both
 * waterfall kinds share CreateWaterfallAxisBreak. Value-space series go to
 * ValueSpaceSeriesAxisBreakResolver, and a null result means no break is placed.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering.Axes;

public static class RelativeAxisBreakResolver
{
    /// <summary>
    /// Finds the nearest non-null data values below and above breakValue across all categories. A
    /// break beyond the categories' overall maximum instead spans from that maximum to the data
    /// maximum, and a break below their minimum spans from the data minimum to it. Returns null for
    /// no categories, no non-null points, or nothing on one side of the break.
    /// </summary>
    public static RelativeAxisBreak? Resolve(
        ImmutableArray<Category> categories,
        double breakValue,
        double dataMinValue,
        double dataMaxValue)
    {
        // Throws ArgumentException before any other check when the break lies outside the data
        // range.
        EnsureBreakAndDataValuesConstraint(breakValue, dataMinValue, dataMaxValue);

        if (categories.IsEmpty())
        {
            return null;
        }

        var maxCategoryValue = categories.Max(x => x.CalculateMaximumValue());
        var minCategoryValue = categories.Min(x => x.CalculateMinimumValue());

        if (breakValue > maxCategoryValue)
        {
            return new RelativeAxisBreak(breakValue, maxCategoryValue, dataMaxValue);
        }

        if (breakValue < minCategoryValue)
        {
            return new RelativeAxisBreak(breakValue, dataMinValue, minCategoryValue);
        }

        // Each point becomes (offset from the break, value). Example: values 2, 5 and 9 with break
        // 6 give offsets -4, -1 and 3, so the nearest value above is 9, the nearest below is 5,
        // and the result is (6, 5, 9).
        var virtualSegments = new List<(double, double)>();
        foreach (var dataValue in categories.SelectMany(x => x.DataPoints).Where(x => x.DataPoint.HasValue))
        {
            var startpointOffset = dataValue.DataPoint!.Value - breakValue;
            virtualSegments.Add((startpointOffset, dataValue.DataPoint!.Value));
        }

        if (!virtualSegments.Any())
        {
            return null;
        }

        // The (-break, 0) entry makes zero a candidate neighbour on whichever side of the break it
        // lies.
        virtualSegments.Add((0 - breakValue, 0d));

        var positiveSegments = virtualSegments.Where(o => o.Item1 > 0).ToList();
        var negativeSegments = virtualSegments.Where(o => o.Item1 < 0).ToList();
        var zeroSegments = virtualSegments.Where(o => o.Item1 == 0).ToList();

        // Points exactly at the break have offset zero. They fill whichever side is otherwise
        // empty, the upper side first, and are left out when both sides already have points.
        if (zeroSegments.Any() && !positiveSegments.Any())
        {
            positiveSegments.AddRange(zeroSegments);
        }
        else if (zeroSegments.Any() && !negativeSegments.Any())
        {
            negativeSegments.AddRange(zeroSegments);
        }

        if (!positiveSegments.Any() || !negativeSegments.Any())
        {
            return null;
        }

        // Tuples compare by offset first, so the smallest positive offset gives the nearest value
        // above and the largest negative offset the nearest value below.
        var closestMax = positiveSegments.Min(x => x).Item2;
        var closestMin = negativeSegments.Max(x => x).Item2;

        return new RelativeAxisBreak(breakValue, closestMin, closestMax);
    }

    /// <summary>
    /// Keeps each category's non-null values as one stack and hands them to the private array
    /// Resolve.
    /// </summary>
    public static RelativeAxisBreak? Resolve(
        ImmutableArray<CategoryStacked> categories,
        double breakValue,
        double dataMinValue,
        double dataMaxValue)
    {
        EnsureBreakAndDataValuesConstraint(breakValue, dataMinValue, dataMaxValue);

        return Resolve(
            categories
                .Select(x => x.DataPoints)
                .Select(x => x.Where(d => d.DataPoint.HasValue)
                    .Select(d => d.DataPoint!.Value).ToImmutableArray())
                .ToImmutableArray(),
            breakValue,
            dataMinValue,
            dataMaxValue);
    }

    public static RelativeAxisBreak? Resolve(
        ImmutableArray<CategoryStacked100> categories,
        double breakValue,
        double dataMinValue,
        double dataMaxValue)
    {
        EnsureBreakAndDataValuesConstraint(breakValue, dataMinValue, dataMaxValue);

        // Each category's values become fractions of its total absolute value, with nulls counted
        // as zero. For example, 3 and -1 have a total of 4 and become 0.75 and -0.25.
        return Resolve(
            categories
                .Select(x => x.DataPoints)
                .Select(x => (total: x.Sum(d => Math.Abs(d.DataPoint ?? 0)), dataPoints: x.Where(b => b.DataPoint.HasValue).Select(c => c.DataPoint!.Value)))
                .Select(x => x.dataPoints.Select(v => v / x.total).ToImmutableArray())
                .ToImmutableArray(),
            breakValue,
            dataMinValue,
            dataMaxValue);
    }

    /// <summary>
    /// Passes straight through to ValueSpaceSeriesAxisBreakResolver, with no data-range check.
    /// </summary>
    public static RelativeAxisBreak? Resolve(
        ImmutableArray<ValueSpaceSeries> series,
        double breakValue,
        ChartDirection chartDirection)
    {
        return ValueSpaceSeriesAxisBreakResolver.Resolve(series, breakValue, chartDirection);
    }

    /// <summary>
    /// Uses each category's Offset as the base of its stack. The lowest minimum and highest maximum
    /// over all categories form the stacking range.
    /// </summary>
    public static RelativeAxisBreak? Resolve(
        ImmutableArray<WaterfallCategory> categories,
        double breakValue,
        double dataMinValue,
        double dataMaxValue)
    {
        EnsureBreakAndDataValuesConstraint(breakValue, dataMinValue, dataMaxValue);

        // Deferred LINQ: this is only enumerated inside CreateWaterfallAxisBreak, after the empty
        // check. DefaultIfEmpty keeps a category with no values as a single zero.
        var categoryPoints = categories
            .Select(c => (
                offset: c.Offset,
                values: c.DataPoints
                    .Where(o => o.DataPoint.HasValue)
                    .Select(o => o.DataPoint!.Value)
                    .DefaultIfEmpty(0d)));

        // Compute alignment range from waterfall stacking
        if (categories.IsEmpty)
        {
            return null;
        }

        var maxStack = categories[0].CalculateMaximumValue();
        var minStack = categories[0].CalculateMinimumValue();

        for (var i = 1; i < categories.Length; i++)
        {
            var catMin = categories[i].CalculateMinimumValue();
            if (catMin < minStack) minStack = catMin;

            var catMax = categories[i].CalculateMaximumValue();
            if (catMax > maxStack) maxStack = catMax;
        }

        return CreateWaterfallAxisBreak(minStack, maxStack, breakValue, dataMinValue, dataMaxValue, categoryPoints);
    }

    public static RelativeAxisBreak? Resolve(
        ImmutableArray<WaterfallFlexCategory> categories,
        double breakValue,
        double dataMinValue,
        double dataMaxValue)
    {
        // FirstOrDefault yields null for an empty array, so having no categories and having no
        // waterfall data both return null.
        var waterfallData = categories
            .FirstOrDefault()
            ?.WaterfallData.Categories;

        if (waterfallData is null)
        {
            return null;
        }

        // Compute alignment range from waterfall stacking
        var minStack = 0d;
        // Both bounds start at zero, so the stacking range always contains the baseline even when
        // every category lies on one side of it.
        var maxStack = 0d;

        for (var i = 0; i < categories.Length; i++)
        {
            var catMin = categories[i].CalculateMinimumValue();
            if (catMin < minStack) minStack = catMin;

            var catMax = categories[i].CalculateMaximumValue();
            if (catMax > maxStack) maxStack = catMax;
        }

        // Each entry's BaseValue serves as its offset, and its non-null stacklet values are
        // stacked on it.
        var categoryPoints = waterfallData
            .Select(x => (offset: x.BaseValue, values: x.Stacklets.Select(a => a.Value).ExceptNulls().DefaultIfEmpty(0d)));

        return CreateWaterfallAxisBreak(minStack, maxStack, breakValue, dataMinValue, dataMaxValue, categoryPoints);
    }

    /// <summary>
    /// Keeps only segments that cross the break on the break's own side of zero. The largest start
    /// among them becomes the lower bound and the smallest end the upper bound. Example: break 5
    /// with segments (3, 8), (0, 4) and (3, 10) keeps (3, 8) and (3, 10), giving (5, 3, 8). A break
    /// of exactly zero enters neither loop and yields null.
    /// </summary>
    private static RelativeAxisBreak? CreateAxisBreakFromSegments(
        double breakValue,
        List<(double, double)> virtualSegments)
    {
        var found = false;
        var closestMinStack = double.MaxValue;
        var closestMaxStack = double.MinValue;

        // Segments that cross the break boundary: one end is below breakValue, the other at or above.
        if (breakValue > 0)
        {
            foreach (var (start, end) in virtualSegments)
            {
                if (start >= 0 && start < breakValue && end >= breakValue)
                {
                    closestMinStack = Math.Min(closestMinStack, end);
                    closestMaxStack = Math.Max(closestMaxStack, start);
                    found = true;
                }
            }
        }

        if (breakValue < 0)
        {
            foreach (var (start, end) in virtualSegments)
            {
                // On the negative side, a segment crosses when it starts at or below the break and
                // ends above it without passing zero.
                if (end <= 0 && start <= breakValue && end > breakValue)
                {
                    closestMinStack = Math.Min(closestMinStack, end);
                    closestMaxStack = Math.Max(closestMaxStack, start);
                    found = true;
                }
            }
        }

        if (!found)
        {
            return null;
        }

        return new RelativeAxisBreak(breakValue, closestMaxStack, closestMinStack);
    }

    /// <summary>
    /// For each category, positive values stack upward from the offset and negative values stack
    /// downward from it. Each direction gets a gap segment out to maxStack or minStack, and a
    /// positive offset also gets a segment from zero up to it.
    /// </summary>
    private static RelativeAxisBreak? CreateWaterfallAxisBreak(
        double minStack,
        double maxStack,
        double breakValue,
        double dataMinValue,
        double dataMaxValue,
        IEnumerable<(double offset, IEnumerable<double> values)> categoryPoints)
    {
        var virtualSegments = new List<(double, double)>();
        foreach (var point in categoryPoints)
        {
            var offset = point.offset;
            var stackValues = point.values;

            var positives = stackValues.Where(x => x > 0);
            var negatives = stackValues.Where(x => x < 0);

            var runningOffset = offset;
            foreach (var value in positives)
            {
                virtualSegments.Add((runningOffset, runningOffset + value));
                runningOffset += value;
            }

            // The gap makes the top of a shorter bar a candidate bound. Bars of 3 and 10 from zero
            // with break 5 give bounds 3 and 10, where the bar segments alone would give 0 and 10.
            virtualSegments.Add((runningOffset, maxStack));

            runningOffset = offset;
            foreach (var value in negatives)
            {
                virtualSegments.Add((runningOffset + value, runningOffset));
                runningOffset += value;
            }

            virtualSegments.Add((minStack, runningOffset));

            if (offset > 0)
            {
                virtualSegments.Add((0d, offset));
            }
        }

        // Segments crossing zero are split there because CreateAxisBreakFromSegments only accepts
        // segments lying on the break's side of zero. For instance, (-2, 3) becomes (0, 3), which
        // can still cross a break of 1.
        var spanningSegments = virtualSegments.Where(x => x.Item1 < 0 && x.Item2 > 0).ToImmutableArray();
        foreach (var segment in spanningSegments)
        {
            // Remove drops the first equal tuple. A duplicated spanning segment appears in
            // spanningSegments once per copy, so every copy is replaced.
            virtualSegments.Remove(segment);
            virtualSegments.Add((segment.Item1, 0));
            virtualSegments.Add((0, segment.Item2));
        }

        // No bar crosses a break above every stack, so the span from the tallest stack to the data
        // maximum supplies the bounds. The next check does the same below the lowest stack.
        if (breakValue > maxStack)
        {
            virtualSegments.Add((maxStack, dataMaxValue));
        }

        if (breakValue < minStack)
        {
            virtualSegments.Add((dataMinValue, minStack));
        }

        return CreateAxisBreakFromSegments(breakValue, virtualSegments);
    }

    /// <summary>
    /// Rejects a break that lies outside the data's extent on the break's side of zero. Break 5
    /// with data maximum 3 throws, and a break of 0 passes both sign checks.
    /// </summary>
    private static void EnsureBreakAndDataValuesConstraint(
        double breakValue,
        double dataMinValue,
        double dataMaxValue)
    {
        if (dataMaxValue < 0 && 0 < breakValue)
        {
            throw new ArgumentException(
                $"Break value cannot be positive when maximum data value is negative",
                nameof(breakValue));
        }

        if (dataMaxValue > 0 && dataMaxValue < breakValue)
        {
            throw new ArgumentException(
                $"Break value cannot be more than maximum data value",
                nameof(breakValue));
        }

        if (dataMinValue > 0 && 0 > breakValue)
        {
            throw new ArgumentException(
                $"Break value cannot be negative when minimum data value is positive",
                nameof(breakValue));
        }

        if (dataMinValue < 0 && dataMinValue > breakValue)
        {
            throw new ArgumentException(
                $"Break value cannot be less than minimum data value",
                nameof(breakValue));
        }
    }

    /// <summary>
    /// Treats each inner array as one stacked bar, with positive values stacked up from zero and
    /// negative values down from it. Each stack shorter than the extreme one gets a gap segment out
    /// to that extreme. Example: stacks [2, 3] and [4, -1] with break 3 give crossing segments (2,
    /// 5) and (0, 4), so the bounds are 2 and 4.
    /// </summary>
    private static RelativeAxisBreak? Resolve(
        ImmutableArray<ImmutableArray<double>> values,
        double breakValue,
        double dataMinValue,
        double dataMaxValue)
    {
        var virtualSegments = new List<(double, double)>();

        // DefaultIfEmpty(0) keeps a category with no positive (or negative) values as a
        // zero-height stack, so Max and Min never see an empty sequence; an empty outer array
        // returns null before that.
        if (values.IsEmpty)
        {
            return null;
        }

        var positiveValues =
            values.Select(x => x.Where(d => d > 0).DefaultIfEmpty(0d));
        var negativeValues =
            values.Select(x => x.Where(d => d < 0).DefaultIfEmpty(0d));

        // A category with no positive values counts as zero height, so maxStack is never negative;
        // likewise minStack below is never positive.
        var maxStack = positiveValues.Max(x => x.Sum());

        // A break above every stack has nothing crossing it, so the span from the tallest stack to
        // the data maximum stands in.
        if (breakValue > maxStack)
        {
            virtualSegments.Add((maxStack, dataMaxValue));
        }

        foreach (var stackValues in positiveValues)
        {
            var stackThickness = stackValues.Sum();

            if (stackThickness < maxStack)
            {
                virtualSegments.Add((stackThickness, maxStack));
            }

            var currentOffset = 0d;
            foreach (var value in stackValues)
            {
                var end = currentOffset + value;
                virtualSegments.Add((currentOffset, end));
                currentOffset = end;
            }
        }

        var minStack = negativeValues.Min(x => x.Sum());

        if (breakValue < minStack)
        {
            virtualSegments.Add((dataMinValue, minStack));
        }

        foreach (var stackValues in negativeValues)
        {
            var stackThickness = stackValues.Sum();

            if (stackThickness > minStack)
            {
                virtualSegments.Add((minStack, stackThickness));
            }

            var currentOffset = 0d;
            foreach (var value in stackValues)
            {
                var end = currentOffset + value;
                // Negative segments are stored low end first, so every segment reads (lower,
                // upper), as CreateAxisBreakFromSegments expects.
                virtualSegments.Add((end, currentOffset));
                currentOffset = end;
            }
        }

        return CreateAxisBreakFromSegments(breakValue, virtualSegments);
    }
}
