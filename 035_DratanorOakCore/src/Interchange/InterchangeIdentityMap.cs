/*
 * Maps chart keys to interchange table positions by matching their data keys against the column or
 * row dimension list. The series direction decides which list serves series and which serves
 * categories.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Interchange;

/// <summary>
/// Builds key-to-index mappings between ChartStructure keys and interchange table positions.
/// </summary>
public static class InterchangeIdentityMap
{
    public static IReadOnlyDictionary<DataDimensionKey, int> BuildDataKeyToIndex(
        ImmutableArray<DataDimensionDefinition> dimensions)
    {
        var result = new Dictionary<DataDimensionKey, int>(dimensions.Length);
        for (int i = 0; i < dimensions.Length; i++)
        {
            // With duplicate keys the later index wins; for example, keys A, B, A map A→2 and B→1.
            result[dimensions[i].Key] = i;
        }
        return result;
    }

    public static IReadOnlyDictionary<SeriesKey, int> BuildSeriesRecordIndex(
        DocumentModel.ChartStructure.Snapshot snapshot,
        ImmutableArray<DataDimensionDefinition> columns,
        ImmutableArray<DataDimensionDefinition> rows)
    {
        // Series use columns when the series direction is Column and rows otherwise; categories
        // use the opposite list.
        var seriesDims = snapshot.SeriesDirection == DimensionDirection.Column ? columns : rows;
        var dataKeyToIndex = BuildDataKeyToIndex(seriesDims);

        var seriesItems = snapshot.PlotDefinition.Series.Items;
        var result = new Dictionary<SeriesKey, int>(seriesItems.Length);
        for (int i = 0; i < seriesItems.Length; i++)
        {
            var series = seriesItems[i];
            // A series whose data key is not found falls back to i + 1; for example, an unmatched
            // third series gets 3.
            result[series.Key] = dataKeyToIndex.TryGetValue(series.DataKey, out int idx) ? idx : i + 1;
        }
        return result;
    }

    public static IReadOnlyDictionary<StructureDimensionKey, int> BuildCategoryRecordIndex(
        DocumentModel.ChartStructure.Snapshot snapshot,
        ImmutableArray<DataDimensionDefinition> columns,
        ImmutableArray<DataDimensionDefinition> rows)
    {
        var categoryDims = snapshot.SeriesDirection == DimensionDirection.Column ? rows : columns;
        var dataKeyToIndex = BuildDataKeyToIndex(categoryDims);

        var result = new Dictionary<StructureDimensionKey, int>();
        // Categories are the structure dimension keys; match by DataKey
        foreach (var category in snapshot.Categories.Categories)
        {
            // Hidden categories and categories without a matching dimension are left out, so
            // lookups for them fail.
            if (category.IsVisible && dataKeyToIndex.TryGetValue(category.DataKey, out int idx))
            {
                result[category.StructureKey] = idx;
            }
        }
        return result;
    }
}
