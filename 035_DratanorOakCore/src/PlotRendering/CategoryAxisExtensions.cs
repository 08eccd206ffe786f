/*
 * Helpers for locating categories on a category axis: a category's position that falls back to 0,
 * and the nearest category end found at or before an index.
 */
using System;

namespace Dratanor.Oak.Core.PlotRendering;

public static class CategoryAxisExtensions
{
    public static double GetCategoryPosition(this ICategoryAxis categoryAxis, Category category)
    {
        if (category is null)
            return 0d;
        return categoryAxis.GetPosition(category.Index) ?? 0d;
    }
    public static double? GetStreakEnd(this CategoryAxis categoryAxis, int endDimensionIndex)
    {
        double? end;
        // Walks back one index at a time until an end is found, and returns null if none down to
        // index 0 has one. Example: ends null at 3 and 2 but 1.5 at 1 give 1.5.
        do
        {
            end = categoryAxis.GetCategoryEnd(endDimensionIndex);
            endDimensionIndex--;
        } while (end is null && endDimensionIndex >= 0);
        return end;
    }
}
