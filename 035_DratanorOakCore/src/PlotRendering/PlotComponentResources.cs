/*
 * Computes value ranges for categorical plot vectors and splits a vector's categories into
 * streaks. Clustered ranges take the most extreme single value and stacked ranges sum negatives
 * and positives separately; both are anchored at zero. Dumbbell ranges take the raw extremes with
 * no zero anchor, and waterfall ranges shift a category's stacked range by its offset or base
 * value. Streak detection walks the categories in array order and keeps extending a run while each
 * next Index continues exactly where the previous span ended and the has-data state matches.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering;

public static class PlotComponentResources
{
    public static (double min, double max) CalculateClusteredMinMax(Category category)
    {
        // Starting at zero keeps zero inside the range. Values 3 and 5 give (0,5), and values 3,
        // -2 and 5 give (-2,5); null data points are skipped.
        double min = 0, max = 0;

        foreach (var item in category.DataPoints)
        {
            if (item.DataPoint != null)
            {
                var value = item.DataPoint.Value;

                if (value < 0)
                    min = Math.Min(min, value);
                else
                    max = Math.Max(max, value);
            }
        }

        return (min, max);
    }

    public static (double min, double max) CalculateClusteredMinMax(ICategoricalPlotVector vector)
    {
        double min = 0, max = 0;

        foreach (var category in vector.Categories)
        {
            var (l, u) = CalculateClusteredMinMax(category);
            min = Math.Min(min, l);
            max = Math.Max(max, u);
        }

        return (min, max);
    }

    public static (double min, double max) CalculateDumbbellMinMax(ICategoricalPlotVector vector)
    {
        // The bounds start at MaxValue and MinValue with no zero anchor. With no data points at
        // all, the result is (double.MaxValue, double.MinValue).
        double min = double.MaxValue, max = double.MinValue;

        foreach (var category in vector.Categories)
        {
            var (l, u) = CalculateDumbbellMinMax(category);
            min = Math.Min(min, l);
            max = Math.Max(max, u);
        }

        return (min, max);
    }

    public static (double min, double max) CalculateStackedMinMax(this Category category)
    {
        // Negatives and positives are summed separately. Values 3, -2, 5 and -1 give (-3,8).
        double min = 0, max = 0;

        foreach (var item in category.DataPoints)
        {
            if (item.DataPoint != null)
            {
                var value = item.DataPoint.Value;

                if (value < 0)
                    min += value;
                else
                    max += value;
            }
        }

        return (min, max);
    }

    private static (double min, double max) CalculateDumbbellMinMax(Category category)
    {
        double min = double.MaxValue, max = double.MinValue;

        foreach (var item in category.DataPoints)
        {
            if (item.DataPoint != null)
            {
                var value = item.DataPoint.Value;
                min = Math.Min(min, value);
                max = Math.Max(max, value);
            }
        }

        return (min, max);
    }

    public static (double min, double max) CalculateStackedMinMax(this ICategoricalPlotVector vector)
    {
        // Takes the lowest negative total and the highest positive total over all categories,
        // still anchored at zero.
        double min = 0, max = 0;

        foreach (var category in vector.Categories)
        {
            var (l, u) = CalculateStackedMinMax(category);
            min = Math.Min(min, l);
            max = Math.Max(max, u);
        }

        return (min, max);
    }

    public static (double min, double max) CalculateWaterfallMinMax(WaterfallCategory category)
    {
        var (min, max) = CalculateStackedMinMax(category);

        // Example: offset 10 with values 3 and -2 gives a stacked range (-2,3), which becomes
        // (8,13).
        return (category.Offset + min, category.Offset + max);
    }

    public static (double min, double max) CalculateWaterfallMinMax(WaterfallFlexCategory category)
    {
        var (min, max) = CalculateStackedMinMax(category);

        // Same shift as above, but by BaseValue.
        return (category.BaseValue + min, category.BaseValue + max);
    }

    internal static bool HasDataPoints(ImmutableArray<Category> array, int index) => array[index].DataPoints.Length != 0;

    public static CategoryStreak GetCategoryStreak(ImmutableArray<Category> categories, int startCategoryIndex)
    {
        // Example: Indexes 0, 1 and 3 with spans 1, 2 and 1, all holding data, form one streak
        // covering categories 0 to 2 with end index 3. An Index of 5 next would break it because 4
        // is expected.
        var startCategoryStartIndex = categories[startCategoryIndex].Index;
        var startCategoryChartDirectionSpan = categories[startCategoryIndex].ChartDirectionSpan;
        var startCategoryHasValues = HasDataPoints(categories, startCategoryIndex);

        var currentIndex = startCategoryIndex + 1;
        // The Index a contiguous next category must have, one past the start category's span.
        var nextCategoryIndex = startCategoryStartIndex + startCategoryChartDirectionSpan;

        while (currentIndex < categories.Length)
        {
            if (categories[currentIndex].Index == nextCategoryIndex && startCategoryHasValues == HasDataPoints(categories, currentIndex))
            {
                nextCategoryIndex += categories[currentIndex].ChartDirectionSpan;
                currentIndex++;
            }
            else
                break;
        }

        // The loop stops on the first mismatch, so both values point back to the last category
        // that was joined.
        var lastCategoryIndex = currentIndex - 1;
        var lastCategoryEndIndex = nextCategoryIndex - 1;
        return new CategoryStreak(startCategoryIndex, lastCategoryIndex, startCategoryStartIndex, lastCategoryEndIndex, startCategoryHasValues);
    }

    public static PlotVectorCategoryStreaks GetCategoryStreaks(ICategoricalPlotVector vector)
    {
        // The builder capacity is the category count, the most streaks there can be.
        var streaks = ImmutableArray.CreateBuilder<CategoryStreak>(vector.Categories.Length);

        var i = 0;
        while (i < vector.Categories.Length)
        {
            var streak = GetCategoryStreak(vector.Categories, i);
            streaks.Add(streak);
            // Jumps by the streak's CategoryCount, so the next streak starts at the first category
            // not yet taken.
            i += streak.CategoryCount;
        }

        return new PlotVectorCategoryStreaks(streaks.ToImmutable());
    }
}
