/*
 * Computes where plot auxiliaries go and in what order. CalculateClusteredOffset finds the highest
 * axis position among the data points an auxiliary spans and adds a margin.
 * OrderAndClusterAuxiliaries groups auxiliaries by exact runtime type. Jump-type groups are merged
 * into clusters that share an end point, and every other auxiliary becomes a one-item cluster. All
 * clusters are then sorted by type score followed by either peak value, span and start category,
 * or legacy span and start category. The end points used for clustering come from GetFeatures,
 * with zero or null standing in for interfaces an auxiliary lacks.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

public static class AuxiliaryModule
{
    public static double CalculateClusteredOffset(ICategoricalPlotVector vector, IValueAxis axis, IClusteredPlotAuxiliary auxiliary)
    {
        var fromCategoryIndex = auxiliary.FromCategoryIndex;

        var toCategoryIndex = auxiliary.ToCategoryIndex;

        var fromSeriesIndex = auxiliary.FromSeriesIndex;

        var toSeriesIndex = auxiliary.ToSeriesIndex;

        var firstCategoryIndex = fromCategoryIndex;
        var lastCategoryIndex = toCategoryIndex;
        var firstSeriesIndex = fromSeriesIndex;
        var lastSeriesIndex = toSeriesIndex;

        // Normalizes the range so it runs forward. Within one category only the series are
        // swapped. If the categories are reversed, both pairs swap: from (category 3, series 2) to
        // (category 1, series 0) becomes first (1, 0) and last (3, 2).
        if (fromCategoryIndex == toCategoryIndex && firstSeriesIndex > lastSeriesIndex)
        {
            firstSeriesIndex = toSeriesIndex;
            lastSeriesIndex = fromSeriesIndex;
        }
        else if (fromCategoryIndex > toCategoryIndex)
        {
            firstCategoryIndex = toCategoryIndex;
            lastCategoryIndex = fromCategoryIndex;
            firstSeriesIndex = toSeriesIndex;
            lastSeriesIndex = fromSeriesIndex;
        }

        // Keeps whole categories strictly inside the range, but trims series before the first
        // series in the first category and after the last series in the last category. Null data
        // points are dropped, and an empty result yields 0 + 4 = 4.
        return
            vector.Categories
                .Where(category => category.Index >= firstCategoryIndex && category.Index <= lastCategoryIndex)
                .SelectMany(category => category.DataPoints)
                .Where(dataPoint =>
                    !(dataPoint.CategoryIndex == firstCategoryIndex && dataPoint.SeriesIndex < firstSeriesIndex) &&
                    !(dataPoint.CategoryIndex == lastCategoryIndex && dataPoint.SeriesIndex > lastSeriesIndex))
                .Select(x => x.DataPoint)
                .ExceptNulls()
                .Select(dataPoint => axis.CalculateUnclippedPosition(axis.Coerce(dataPoint)))
                .DefaultIfEmpty(0d)
                .Max() + 4d;
    }

    public static IEnumerable<IEnumerable<IPlotAuxiliary>> OrderAndClusterAuxiliaries(this ICategoricalPlotVector plotVector)
    {
        // This local is always true here, so every type that SupportsClusteredAuxiliaries accepts
        // is clustered.
        var enableAuxiliaryClustering = true;

        var categories = plotVector.Categories;

        return
            plotVector.Auxiliaries
                .GroupBy(x => x.GetType())
                .Aggregate(Enumerable.Empty<IEnumerable<IPlotAuxiliary>>(), (collection, pairing) => enableAuxiliaryClustering && SupportsClusteredAuxiliaries(pairing.Key) ? collection.Concat(ClusterAuxiliaries(pairing)) : collection.Concat(pairing.Select(x => new[] { x }.AsEnumerable())))
                .Pipe(x => OrderClusters(x, categories, plotVector.PlotConfiguration.PeakValueBasedAuxiliaryOrdering));
    }

    /// <summary>
    /// Auxiliaries that are not categorical report category 0, which also places them first in
    /// start-category ordering.
    /// </summary>
    private static int AuxiliaryFromCategoryIndex(IPlotAuxiliary auxiliary) => auxiliary is ICategoricalPlotAuxiliary categoricalAuxiliary ? categoricalAuxiliary.FromCategoryIndex : 0;

    /// <summary>
    /// LineValueJumpAuxiliary is checked first so its start series is always null, even if it
    /// implements IClusteredPlotAuxiliary. Its clustering then ignores the start series.
    /// </summary>
    private static int? AuxiliaryFromSeriesIndex(IPlotAuxiliary auxiliary) => auxiliary is LineValueJumpAuxiliary ? null : auxiliary is IClusteredPlotAuxiliary clusteredAuxiliary ? clusteredAuxiliary.FromSeriesIndex : null;

    private static double AuxiliaryPeakValue(IPlotAuxiliary auxiliary, ImmutableArray<Category> categories) => auxiliary switch
    {
        IClusteredPlotAuxiliary clusteredAuxiliary => clusteredAuxiliary.CalculateSpannedValues(categories).Max(),
        ICategoricalPlotAuxiliary categoricalAuxiliary => categoricalAuxiliary.CalculateSpannedValues(categories).Max(),
        _ => 0
    };

    private static int AuxiliarySpan(IPlotAuxiliary auxiliary, ImmutableArray<Category> categories) => auxiliary switch
    {
        IClusteredPlotAuxiliary clusteredAuxiliary => clusteredAuxiliary.CalculateSpannedValues(categories).Count(),
        ICategoricalPlotAuxiliary categoricalAuxiliary => categoricalAuxiliary.Span(),
        _ => 0
    };

    private static int AuxiliaryToCategoryIndex(IPlotAuxiliary auxiliary) => auxiliary is ICategoricalPlotAuxiliary categoricalAuxiliary ? categoricalAuxiliary.ToCategoryIndex : 0;

    private static int? AuxiliaryToSeriesIndex(IPlotAuxiliary auxiliary) => auxiliary is IClusteredPlotAuxiliary clusteredAuxiliary ? clusteredAuxiliary.ToSeriesIndex : null;

    /// <summary>
    /// Auxiliaries with identical end points are numbered 0, 1, 2… within that set, then regrouped
    /// by end category, end series and that number. For example, A (0→2), B (1→2) and C (0→2) give
    /// A and B number 0 and C number 1, producing clusters {A, B} and {C}. Duplicates are thus
    /// split apart, while different starts sharing an end are joined. Clusters are returned
    /// smallest first.
    /// </summary>
    private static IEnumerable<IEnumerable<IPlotAuxiliary>> ClusterAuxiliaries(IEnumerable<IPlotAuxiliary> auxiliaries)
    {
        var auxiliariesL = auxiliaries
            .Select(GetFeatures)
            .GroupBy(x => (x.ToCategory, x.FromCategory, x.ToSeries, x.FromSeries))
            .SelectMany(g => g
                .Select((x, i) => (x.Aux, x.ToCategory, x.ToSeries, i)))
            .GroupBy(x => (x.ToCategory, x.ToSeries, x.i))
            .Select(x => x.Select(x => x.Aux))
            .OrderBy(x => x.Count());

        return auxiliariesL;
    }

    private static AuxiliaryFeatures GetFeatures(IPlotAuxiliary auxiliary)
    {
        var fromCategory = AuxiliaryFromCategoryIndex(auxiliary);

        var toCategory = AuxiliaryToCategoryIndex(auxiliary);

        var fromSeries = AuxiliaryFromSeriesIndex(auxiliary);

        var toSeries = AuxiliaryToSeriesIndex(auxiliary);

        var features = new AuxiliaryFeatures(auxiliary, fromCategory, toCategory, fromSeries, toSeries);

        return features;
    }

    /// <summary>
    /// Each key is the maximum over a cluster's members. The sort is stable, so ties keep the order
    /// produced by clustering.
    /// </summary>
    private static IEnumerable<IEnumerable<IPlotAuxiliary>> OrderClusters(IEnumerable<IEnumerable<IPlotAuxiliary>> clusters, ImmutableArray<Category> categories, bool peakValueBasedAuxiliaryOrdering) =>
        (peakValueBasedAuxiliaryOrdering
            ? clusters
                .OrderBy(x => x.Max(a => ScoreAuxiliaryType(a.GetType())))
                .ThenBy(x => x.Max(a => AuxiliaryPeakValue(a, categories)))
                .ThenBy(x => x.Max(a => AuxiliarySpan(a, categories)))
                .ThenBy(x => x.Max(a => AuxiliaryFromCategoryIndex(a)))
            : clusters
                .OrderBy(x => x.Max(a => ScoreAuxiliaryType(a.GetType())))
                .ThenBy(x => x.Max(a => LegacyAuxiliarySpan(a)))
                .ThenBy(x => x.Max(a => AuxiliaryFromCategoryIndex(a))));

    private static int LegacyAuxiliarySpan(IPlotAuxiliary auxiliary) => auxiliary is ICategoricalPlotAuxiliary categoricalAuxiliary ? categoricalAuxiliary.Span() : 0;

    /// <summary>
    /// A higher score sorts later. Value lines come last, then level differences, CAGR types and
    /// value jumps, and all other types come first.
    /// </summary>
    private static int ScoreAuxiliaryType(Type type)
    {
        return type == typeof(ValueLineAuxiliary) ? 120 :
               type == typeof(LevelDifferenceAuxiliary) ? 100 :
               type == typeof(StackedCagrAuxiliary) ? 10 :
               type == typeof(ClusteredCagrAuxiliary) ? 10 :
               type == typeof(ClusteredValueJumpAuxiliary) ? 1 :
               type == typeof(StackedValueJumpAuxiliary) ? 1 : 0;
    }

    private static bool SupportsClusteredAuxiliaries(Type type) => type == typeof(StackedValueJumpAuxiliary) ||
               type == typeof(ClusteredValueJumpAuxiliary) ||
               type == typeof(LineValueJumpAuxiliary);

    /// <summary>
    /// Holds an auxiliary together with its end points. Only the end-point fields feed the
    /// clustering keys.
    /// </summary>
    private sealed record AuxiliaryFeatures(IPlotAuxiliary Aux, int FromCategory, int ToCategory, int? FromSeries, int? ToSeries);
}
