/*
 * Gathers the data values that an auxiliary spans. The clustered form works at series level and
 * takes only part of the two end categories, while the categorical form takes every series of each
 * spanned category. Both drop null values and yield a single 0 when nothing is left.
 */
using Dratanor.Foundation;
using Dratanor.Library;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering;

public static class IClusteredPlotAuxiliaryExtensions
{
    public static IEnumerable<double> CalculateSpannedValues(this IClusteredPlotAuxiliary clustered, ImmutableArray<Category> categories)
    {
        var fromIndex = clustered.FromCategoryIndex;
        var toIndex = clustered.ToCategoryIndex;
        var fromSeries = clustered.FromSeriesIndex;
        var toSeries = clustered.ToSeriesIndex;
        // The sign of the category step decides which series of the two end categories fall inside
        // the span.
        var sign = Math.Sign(clustered.ToCategoryIndex - fromIndex);

        // Both ends lie in one category, so the series between the two series indices are kept, in
        // either order. Example: series 3 to 1 keeps series 1, 2 and 3.
        if (sign == 0)
        {
            var (minSeries, maxSeries) = MathUtility.MinMax(fromSeries, toSeries);

            return categories[toIndex].DataPoints
                .Where(x => x.SeriesIndex >= minSeries && x.SeriesIndex <= maxSeries)
                .Select(x => x.DataPoint)
                .ExceptNulls()
                .DefaultIfEmpty(0);
        }

        // A forward span keeps the from-category's series at or after fromSeries and the
        // to-category's series up to toSeries; a backward span mirrors this. Example: category 1
        // series 2 to category 3 series 0 keeps series 2 onward of category 1, all of category 2,
        // and series 0 of category 3.
        var dataPoints = sign == 1
            ? categories[fromIndex].DataPoints.Where(x => x.SeriesIndex >= fromSeries)
                .Concat(categories[toIndex].DataPoints.Where(x => x.SeriesIndex <= toSeries))
            : categories[fromIndex].DataPoints.Where(x => x.SeriesIndex <= fromSeries)
                .Concat(categories[toIndex].DataPoints.Where(x => x.SeriesIndex >= toSeries));
        var (minCategory, maxCategory) = MathUtility.MinMax(fromIndex, toIndex);

        // Categories strictly between the two ends contribute every series.
        for (int i = minCategory + 1; i < maxCategory; i++)
            dataPoints = dataPoints.Concat(categories[i].DataPoints);

        return dataPoints.Select(x => x.DataPoint).ExceptNulls().DefaultIfEmpty(0);
    }

    /// <summary>
    /// Gathers the values of every series of the categories an auxiliary spans, from either end to the
    /// other. Nulls are dropped, and an empty result yields a single 0 so callers can take min or max.
    /// </summary>
    public static IEnumerable<double> CalculateSpannedValues(this ICategoricalPlotAuxiliary categorical, ImmutableArray<Category> categories)
    {
        // The range is inclusive: from 4 to 2 visits categories 2, 3 and 4.
        var (minCategory, maxCategory) = MathUtility.MinMax(categorical.FromCategoryIndex, categorical.ToCategoryIndex);

        return Enumerable.Range(minCategory, maxCategory - minCategory + 1)
            .SelectMany(i => categories[i].DataPoints)
            .Select(x => x.DataPoint)
            .ExceptNulls()
            .DefaultIfEmpty(0);
    }
}
