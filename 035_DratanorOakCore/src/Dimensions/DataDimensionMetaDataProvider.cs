/*
 * Turns a data page object's result into row and column dimension metadata and publishes it as
 * change-filtered streams. GetColumns and GetRows branch on the concrete result type and name each
 * dimension through the injected naming service. The Observe methods watch one page object key,
 * drop null results, map each result through those methods and emit an immutable list only when
 * the sequence changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Oak.Core.Data.Naming;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Dimensions;

public sealed class DataDimensionMetaDataProvider : IDataDimensionMetaDataProvider
{
    private readonly IResultInspector _resultInspector;
    private readonly IDimensionNaming _dimensionNaming;

    public DataDimensionMetaDataProvider(IResultInspector resultInspector, IDimensionNaming dimensionNaming)
    {
        _resultInspector = resultInspector;
        _dimensionNaming = dimensionNaming;
    }

    /// <summary>
    /// Table columns keep the index stored in the table structure, while chart columns take their
    /// position in Data.Columns, so chart indices always run 0, 1, 2 and so on.
    /// </summary>
    public IEnumerable<DataDimensionMetaData> GetColumns(IDataPageObjectResult result)
    {
        if (result is TableObjectResult tableResult)
            return tableResult.Structure.AllColumns.Select(x => (x.DataKey, "Column " + _dimensionNaming.GetColumnValueSourceDescription(x.DataKey, x.Index, tableResult.Data, 3, true), x.Index)).Select(x => new DataDimensionMetaData(x.DataKey, x.Item2, x.Index));
        if (result is ChartObjectResult chartResult)
            return chartResult.Data.Columns.Select((x, i) => (x.Key, "Column " + _dimensionNaming.GetColumnValueSourceDescription(x.Key, i, chartResult.Data, 3, true), i)).Select(x => new DataDimensionMetaData(x.Item1, x.Item2, x.i));
        // Results that are neither tables nor charts have no columns.
        return Enumerable.Empty<DataDimensionMetaData>();
    }

    /// <summary>
    /// Mirrors GetColumns with the same index rules and a "Row " prefix.
    /// </summary>
    public IEnumerable<DataDimensionMetaData> GetRows(IDataPageObjectResult result)
    {
        if (result is TableObjectResult tableResult)
            return tableResult.Structure.AllRows.Select(x => (x.DataKey, "Row " + _dimensionNaming.GetRowValueSourceDescription(x.DataKey, x.Index, tableResult.Data, 3, true), x.Index)).Select(x => new DataDimensionMetaData(x.DataKey, x.Item2, x.Index));
        if (result is ChartObjectResult chartResult)
            return chartResult.Data.Rows.Select((x, i) => (x.Key, "Row " + _dimensionNaming.GetRowValueSourceDescription(x.Key, i, chartResult.Data, 3, true), i)).Select(x => new DataDimensionMetaData(x.Item1, x.Item2, x.i));
        return Enumerable.Empty<DataDimensionMetaData>();
    }

    public IObservable<ImmutableList<DataDimensionMetaData>> ObserveColumnDataDimensions(PageObjectKey pageObjectKey) =>
        _resultInspector.ObservePageObjectResult<IDataPageObjectResult>(pageObjectKey)
            .ExceptNulls()
            .Select(x => GetColumns(x))
            .DistinctUntilChanged(EqualityComparer.EnumerableOf<DataDimensionMetaData>())
            .Select(x => x.ToImmutableList());

    public IObservable<ImmutableList<DataDimensionMetaData>> ObserveRowDataDimensions(PageObjectKey pageObjectKey) =>
        _resultInspector.ObservePageObjectResult<IDataPageObjectResult>(pageObjectKey)
            .ExceptNulls()
            .Select(x => GetRows(x))
            .DistinctUntilChanged(EqualityComparer.EnumerableOf<DataDimensionMetaData>())
            .Select(x => x.ToImmutableList());
}
