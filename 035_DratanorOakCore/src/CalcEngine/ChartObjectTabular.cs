/*
 * Presents a chart's categories and series as an editable grid of rows and columns, backed by a
 * structure snapshot, embedded overridable cell data and optional external data. A
 * ChartStructureDataOrder built from the snapshot maps grid positions to cell keys and decides the
 * direction. In the normal direction, columns are categories and rows are series. Otherwise the
 * roles swap. Reads prefer an embedded cell and fall back to external data with a relative formula
 * attached. Every edit returns a new instance in which the structure change and the embedded-data
 * change are applied together.
 */
namespace Dratanor.Oak.Core.CalcEngine;

using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Tabular;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.Tables;
using global::Grunt.CalculationEngine.Helpers;
using global::Grunt.CalculationEngine.Parser.Expressions;
using DocumentModel;
using Chart;
using static DocumentModel.ChartStructure;
using Modification;

/// <summary>
/// Immutable grid view. Each instance holds one snapshot and the order derived from it, so any
/// change to structure or data must produce a new ChartObjectTabular rather than mutate fields.
/// </summary>
public sealed class ChartObjectTabular : IStructuredTabluarData
{
    private readonly Snapshot _snapshot;
    /// <summary>
    /// Derived from _snapshot in every constructor. It supplies the direction, the counts and the
    /// offsets that turn list positions into grid indices.
    /// </summary>
    private readonly ChartStructureDataOrder _chartStructureOrder;
    /// <summary>
    /// Cells edited or added locally. They take precedence over external data in GetCell.
    /// </summary>
    private readonly EmbeddedOverridableData _data;
    /// <summary>
    /// Null means the grid has only embedded data. Every external lookup then falls back to
    /// Embedded, false or an empty cell.
    /// </summary>
    private readonly IReadableData? _externalData;

    /// <summary>
    /// Reuses an existing snapshot as is. The instance-returning edits use this overload, via
    /// SetCell and ClearCell, when the structure is unchanged.
    /// </summary>
    public ChartObjectTabular(Snapshot snapshot, EmbeddedOverridableData data, IReadableData? externalData)
    {
        _snapshot = snapshot;
        _chartStructureOrder = new ChartStructureDataOrder(snapshot);
        _data = data;
        _externalData = externalData;
    }

    /// <summary>
    /// Builds a fresh snapshot by evaluating the structure against external data layered with the
    /// embedded data. ExternalData.Empty stands in when no external data is given. Structural edits
    /// go through this overload so that the new snapshot reflects the changed structure.
    /// </summary>
    public ChartObjectTabular(ChartStructure structure, EmbeddedOverridableData data, IReadableData? externalData)
    {
        var pipeData = new PipelineData(new CompositeData2(externalData ?? ExternalData.Empty, data));
        var snapshot = structure.GetSnapshot(pipeData);
        _snapshot = snapshot;
        _chartStructureOrder = new ChartStructureDataOrder(snapshot);
        _data = data;
        _externalData = externalData;
    }

    /// <summary>
    /// Same snapshot evaluation as the structure overload, taking both the structure and the
    /// embedded data from the chart object.
    /// </summary>
    public ChartObjectTabular(ChartObject chartObject, IReadableData? externalData)
    {
        var pipeData = new PipelineData(new CompositeData2(externalData ?? ExternalData.Empty, chartObject.Data));
        var snapshot = chartObject.Structure.GetSnapshot(pipeData);
        _snapshot = snapshot;
        _chartStructureOrder = new ChartStructureDataOrder(snapshot);
        _data = chartObject.Data;
        _externalData = externalData;
    }

    /// <summary>
    /// Takes the snapshot already computed in the result instead of evaluating the structure again.
    /// </summary>
    public ChartObjectTabular(ChartObjectResult chartObjectResult)
    {
        _snapshot = chartObjectResult.Structure;
        _chartStructureOrder = new ChartStructureDataOrder(_snapshot);
        _data = chartObjectResult.ChartObject.Data;
        // The `as` cast yields null when the data service's data is not IReadableData, which
        // leaves the grid with embedded data only.
        _externalData = chartObjectResult.DataService.Data as IReadableData;
    }

    public int ColumnCount => _chartStructureOrder.ColumnCount;
    public int RowCount => _chartStructureOrder.RowCount;

    public int CategoryCount => _snapshot.Categories.Categories.Count;
    public int SeriesCount => _snapshot.PlotDefinition.Series.Items.Length;

    public IEnumerable<ITabularDataDimension> Columns => _chartStructureOrder.GetColumns();
    public IEnumerable<ITabularDataDimension> Rows => _chartStructureOrder.GetRows();

    public IReadOnlyList<ChartCategoryDefinitionResult> Categories => _snapshot.Categories.Categories;
    public IReadOnlyList<SeriesDefinition> Series => _snapshot.PlotDefinition.Series.Items;

    public EmbeddedOverridableData PageObjectData => _data;
    public ChartStructureDataOrder ChartStructureOrder => _chartStructureOrder;
    public IPlotDefinition PlotDefinition => _snapshot.PlotDefinition;

    /// <summary>
    /// Counts overlay entries whose row key and column key both exist in the external data, so
    /// edits to purely embedded cells are not counted. Each entry costs two linear key searches.
    /// </summary>
    public int EditCount
    {
        get
        {
            // Without external data, no cell can override an external value, so the count is zero.
            if (_externalData is null)
            {
                return 0;
            }

            var count = 0;
            using var enumerator = _data.GetOverlayDataEnumerator();
            while (enumerator.MoveNext())
            {
                var overlay = enumerator.Current;
                if (_externalData.Rows.FindIndex(x => x.Key == overlay.Key.RowKey) >= 0 &&
                    _externalData.Columns.FindIndex(x => x.Key == overlay.Key.ColumnKey) >= 0)
                {
                    count++;
                }
            }

            return count;
        }
    }

    /// <summary>
    /// Maps a category key to its grid index by adding the category offset to its list position.
    /// For example, with offset 1 and the category at position 2, the result is 3. An unknown key
    /// returns -1 without the offset.
    /// </summary>
    public int GetCategoryDimensionIndex(StructureDimensionKey categoryKey)
    {
        var offset = _chartStructureOrder.GetCategoryCountOffset();
        var index = Categories.FindIndex(x => x.StructureKey == categoryKey);
        return index == -1 ? -1 : index + offset;
    }

    /// <summary>
    /// Series counterpart of GetCategoryDimensionIndex. It adds the series offset to the position
    /// in the series list, or returns -1 for an unknown key.
    /// </summary>
    public int GetSeriesDimensionIndex(SeriesKey seriesKey)
    {
        var offset = _chartStructureOrder.GetSeriesCountOffset();
        var index = Series.FindIndex(x => x.Key == seriesKey);
        return index == -1 ? -1 : index + offset;
    }

    public int GetCategoryIndex(StructureDimensionKey categoryKey)
    {
        return Categories.FindIndex(x => x.StructureKey == categoryKey);
    }

    public int GetSeriesIndex(SeriesKey seriesKey)
    {
        return Series.FindIndex(x => x.Key == seriesKey);
    }

    /// <summary>
    /// Inverse of GetCategoryDimensionIndex. Indices before the offset, such as header positions,
    /// or past the last category return null.
    /// </summary>
    public ChartCategoryDefinitionResult? GetCategory(int dimensionIndex)
    {
        var offset = _chartStructureOrder.GetCategoryCountOffset();
        var index = dimensionIndex - offset;
        return index < 0 || index >= CategoryCount ? null : Categories[index];
    }

    public SeriesDefinition? GetSeries(int dimensionIndex)
    {
        var offset = _chartStructureOrder.GetSeriesCountOffset();
        var index = dimensionIndex - offset;
        return index < 0 || index >= SeriesCount ? null : Series[index];
    }

    /// <summary>
    /// Unlike GetSeries, this does no range check. Indices before the offset give a negative
    /// result.
    /// </summary>
    public int GetSeriesIndex(int dimensionIndex)
    {
        var offset = _chartStructureOrder.GetSeriesCountOffset();
        return dimensionIndex - offset;
    }

    public int GetFirstDataSeriesIndex()
    {
        return _chartStructureOrder.GetSeriesCountOffset();
    }

    /// <summary>
    /// With no series, this yields offset - 1, which is below GetFirstDataSeriesIndex.
    /// </summary>
    public int GetLastDataSeriesIndex()
    {
        return _chartStructureOrder.GetSeriesCountOffset() + SeriesCount - 1;
    }

    public int GetCategoryIndex(int dimensionIndex)
    {
        return dimensionIndex - _chartStructureOrder.GetCategoryCountOffset();
    }

    public int GetFirstCategoryDimensionIndex()
    {
        return _chartStructureOrder.GetCategoryCountOffset();
    }

    public int GetLastCategoryDimensionIndex()
    {
        return _chartStructureOrder.GetCategoryCountOffset() + CategoryCount - 1;
    }

    /// <summary>
    /// A column is External only when external data exists and lists the key. Keys present only in
    /// embedded data count as Embedded.
    /// </summary>
    public DataOrigin GetColumnDataOrigin(DataDimensionKey dataDimensionKey)
    {
        return _externalData is null || !_externalData.Columns.Any(x => x.Key == dataDimensionKey)
            ? DataOrigin.Embedded
            : DataOrigin.External;
    }

    public DataOrigin GetRowDataOrigin(DataDimensionKey dataDimensionKey)
    {
        return _externalData is null || !_externalData.Rows.Any(x => x.Key == dataDimensionKey)
            ? DataOrigin.Embedded
            : DataOrigin.External;
    }

    /// <summary>
    /// A cell counts as edited only if it lies inside the external data, where both the row key and
    /// the column key are found. Only then is the embedded data asked whether it holds an edit for
    /// that key.
    /// </summary>
    public bool IsCellEdited(int rowIndex, int columnIndex)
    {
        if (_externalData is null)
        {
            return false;
        }

        var key = GetDataKey(rowIndex, columnIndex);
        if (_externalData.Rows.FindIndex(x => x.Key == key.RowKey) < 0)
        {
            return false;
        }

        if (_externalData.Columns.FindIndex(x => x.Key == key.ColumnKey) < 0)
        {
            return false;
        }

        return _data.IsCellEdited(key);
    }

    /// <summary>
    /// Reports where the cell value comes from. Any embedded cell makes it Embedded, even over an
    /// external cell with the same key. External is returned only when no embedded cell exists and
    /// both keys are present in the external data.
    /// </summary>
    public DataOrigin GetDataOriginExcludingOverrides(int rowIndex, int columnIndex)
    {
        var key = GetDataKey(rowIndex, columnIndex);
        if (_data.TryGetCell(key) is not null)
        {
            return DataOrigin.Embedded;
        }

        if (_externalData is null)
        {
            return DataOrigin.Embedded;
        }

        if (_externalData.Rows.FindIndex(x => x.Key == key.RowKey) < 0)
        {
            return DataOrigin.Embedded;
        }

        return _externalData.Columns.FindIndex(x => x.Key == key.ColumnKey) < 0
            ? DataOrigin.Embedded
            : DataOrigin.External;
    }

    /// <summary>
    /// In the normal direction, columns are categories, so column metadata comes from the
    /// category-direction rules. Otherwise it comes from the series-direction rules.
    /// </summary>
    public DimensionMeta GetColumnMeta(int columnIndex)
    {
        return !_chartStructureOrder.NormalDirection() ? GetSeriesDirectionMeta(columnIndex, false) : GetCategoryDirectionMeta(columnIndex, false);
    }

    public DimensionMeta GetRowMeta(int rowIndex)
    {
        return !_chartStructureOrder.NormalDirection() ? GetCategoryDirectionMeta(rowIndex, true) : GetSeriesDirectionMeta(rowIndex, true);
    }

    /// <summary>
    /// Builds metadata for a series-direction dimension, where the leading positions may be
    /// reserved. Position 0 holds the category labels when a category dimension exists. Position 1
    /// holds the Mekko width when one is defined. Dumbbell charts may use positions 1 and 2 for max
    /// and min.
    /// </summary>
    private DimensionMeta GetSeriesDirectionMeta(int index, bool isRow)
    {
        var dimension = isRow ? _chartStructureOrder.GetRow(index) : _chartStructureOrder.GetColumn(index);

        // Without a category dimension, no leading position is reserved, so every index gets plain
        // metadata.
        if (!_chartStructureOrder.CategoryDimension.HasValue)
        {
            return CreateMeta(dimension);
        }
        if (index == 0)
        {
            return CreateTaggedMeta("Categories", dimension.TabularKey);
        }

        // The Width check comes before the dumbbell check. A plot that is both Mekko with a size
        // dimension and dumbbell would get Width at position 1.
        var isMekkoWithSizeDimension = PlotDefinition is IMekkoPlotDefinition { CategorySizeDimension: not null };
        if (index == 1 && isMekkoWithSizeDimension)
        {
            return CreateTaggedMeta("Width", dimension.TabularKey);
        }

        // A dumbbell index 1 or 2 whose dimension is absent falls through to plain metadata
        // instead of a tag.
        if (PlotDefinition is DumbbellPlotDefinition dumbbell)
        {
            if (index == 1)
            {
                if (dumbbell.MaxDimension.HasValue)
                {
                    return CreateTaggedMeta("Max", dimension.TabularKey);
                }
            }

            if (index == 2)
            {
                if (dumbbell.MinDimension.HasValue)
                {
                    return CreateTaggedMeta("Min", dimension.TabularKey);
                }
            }
        }

        return CreateMeta(dimension);
    }

    /// <summary>
    /// Builds metadata for a category-direction dimension. Scatter plots fix five tagged leading
    /// positions. Other plots tag only position 0, and only when a series dimension exists.
    /// </summary>
    private DimensionMeta GetCategoryDirectionMeta(int index, bool isRow)
    {
        var dimension = isRow ? _chartStructureOrder.GetRow(index) : _chartStructureOrder.GetColumn(index);

        // For scatter plots, positions 0 to 4 get fixed tags. Any later index gets untagged
        // metadata with fixed flags (true, false, false, false), rather than flags computed from
        // visibility.
        if (PlotDefinition is ScatterPlotDefinition)
        {
            return index switch
            {
                0 => CreateTaggedMeta("Label", dimension.TabularKey),
                1 => CreateTaggedMeta("X", dimension.TabularKey),
                2 => CreateTaggedMeta("Y", dimension.TabularKey),
                3 => CreateTaggedMeta("Size", dimension.TabularKey),
                4 => CreateTaggedMeta("Group", dimension.TabularKey),
                _ => new DimensionMeta(dimension.TabularKey, null, true, false, false, false)
            };
        }

        if (_chartStructureOrder.SeriesDimension.HasValue && index == 0)
        {
            return CreateTaggedMeta("Series", dimension.TabularKey);
        }

        return CreateMeta(dimension);
    }

    /// <summary>
    /// Plain metadata has no tag. Three of its flags follow IsVisible, with the last one inverted:
    /// a hidden dimension yields false, true, false, true.
    /// </summary>
    private static DimensionMeta CreateMeta(ITabularDataDimension dimension)
    {
        return new DimensionMeta(dimension.TabularKey, null, dimension.IsVisible, true,
            dimension.IsVisible, !dimension.IsVisible);
    }

    /// <summary>
    /// Tagged entries ignore the dimension's visibility and always use the fixed flags true, false,
    /// false, false.
    /// </summary>
    private static DimensionMeta CreateTaggedMeta(string tag, DataDimensionKey dataKey)
    {
        return new DimensionMeta(dataKey, tag, true, false, false, false);
    }

    /// <summary>
    /// Returns the embedded cell when one exists. Otherwise it returns the external cell with a
    /// formula pointing back at its external position, or ContentCell.Empty when the key is not
    /// found in the external data.
    /// </summary>
    public ContentCell GetCell(int rowIndex, int columnIndex)
    {
        var key = GetDataKey(rowIndex, columnIndex);
        if (_data.TryGetCell(key) is { } editedData)
        {
            return editedData;
        }

        if (_externalData is null)
        {
            return ContentCell.Empty;
        }

        var extRowIndex = _externalData.Rows.FindIndex(x => x.Key == key.RowKey);
        if (extRowIndex < 0)
        {
            return ContentCell.Empty;
        }

        var extColumnIndex = _externalData.Columns.FindIndex(x => x.Key == key.ColumnKey);
        if (extColumnIndex < 0)
        {
            return ContentCell.Empty;
        }

        // The reference is relative: the external position minus this grid's position. For
        // example, grid cell (2, 3) backed by external cell (5, 1) gives row offset 3 and column
        // offset -2.
        var formula = AddressTransformer.FormatR1C1(CellReferenceType.Default,
            extRowIndex - rowIndex, extColumnIndex - columnIndex);

        // The formula is prefixed with "=!", which distinguishes this reference from a plain "="
        // formula.
        return _externalData.GetCell(key).WithFormula("=!" + formula);
    }

    /// <summary>
    /// Returns true only when both keys are found in the external data. On false, the outputs stay
    /// 0 when there is no external data, but extRow or extColumn can be -1 from a failed key
    /// search.
    /// </summary>
    public bool GetExternalReferenceForCell(int rowIndex, int columnIndex, out int extRow, out int extColumn)
    {
        extRow = 0;
        extColumn = 0;

        if (_externalData is null)
        {
            return false;
        }

        var key = GetDataKey(rowIndex, columnIndex);
        extRow = _externalData.Rows.FindIndex(x => x.Key == key.RowKey);
        if (extRow < 0)
        {
            return false;
        }

        extColumn = _externalData.Columns.FindIndex(x => x.Key == key.ColumnKey);

        return extColumn >= 0;
    }

    ITabularData ITabularData.SetCell(int rowIndex, int columnIndex, ContentCell cell)
    {
        return SetCell(rowIndex, columnIndex, cell);
    }

    /// <summary>
    /// Edits only the embedded data and keeps the snapshot, so the new grid has the same layout.
    /// </summary>
    public ChartObjectTabular SetCell(int rowIndex, int columnIndex, ContentCell cell)
    {
        var key = GetDataKey(rowIndex, columnIndex);
        var data = _data.SetCell(key, cell);
        return new ChartObjectTabular(_snapshot, data, _externalData);
    }

    ITabularData ITabularData.ClearCell(int rowIndex, int columnIndex)
    {
        return ClearCell(rowIndex, columnIndex);
    }

    public ChartObjectTabular ClearCell(int rowIndex, int columnIndex)
    {
        var key = GetDataKey(rowIndex, columnIndex);
        var data = _data.ClearCell(key);
        return new ChartObjectTabular(_snapshot, data, _externalData);
    }

    /// <summary>
    /// GetKey takes column then row, so the arguments are swapped here to keep every caller in
    /// row-then-column order.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private CellDataKey GetDataKey(int rowIndex, int columnIndex)
    {
        return _chartStructureOrder.GetKey(columnIndex, rowIndex);
    }

    /// <summary>
    /// Writes back the structure the snapshot was made from, together with the current embedded
    /// data. The evaluated snapshot itself is not stored in the chart object.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ChartObject Populate(ChartObject chartObject)
    {
        return chartObject.WithTabularStructure(_snapshot.Original, _data);
    }

    IStructuredTabluarData IStructuredTabluarData.WithAppendedColumns(params ImmutableArray<DataDimensionKey> dataKeys)
    {
        return WithAppendedColumns(dataKeys);
    }

    /// <summary>
    /// Data and structure are updated together. Columns become new categories in the normal
    /// direction and new series otherwise, and the structure overload then evaluates the new
    /// snapshot.
    /// </summary>
    public ChartObjectTabular WithAppendedColumns(params ImmutableArray<DataDimensionKey> dataKeys)
    {
        var data = _data.WithAppendedColumns(dataKeys);
        var structure = _chartStructureOrder.NormalDirection() ? _snapshot.AddCategories(dataKeys) : _snapshot.AddSeries(dataKeys);
        return new ChartObjectTabular(structure, data, _externalData);
    }


    IStructuredTabluarData IStructuredTabluarData.WithAppendedRows(params ImmutableArray<DataDimensionKey> dataKeys)
    {
        return WithAppendedRows(dataKeys);
    }

    /// <summary>
    /// Mirror of WithAppendedColumns. Rows become series in the normal direction and categories
    /// otherwise.
    /// </summary>
    public ChartObjectTabular WithAppendedRows(params ImmutableArray<DataDimensionKey> dataKeys)
    {
        var data = _data.WithAppendedRows(dataKeys);
        var structure = _chartStructureOrder.NormalDirection() ? _snapshot.AddSeries(dataKeys) : _snapshot.AddCategories(dataKeys);
        return new ChartObjectTabular(structure, data, _externalData);
    }


    IStructuredTabluarData IStructuredTabluarData.WithInsertedColumns(ImmutableArray<int> columnInsertionIndices,
        bool isAfter, ImmutableArray<DataDimensionKey> dataKeys)
    {
        return WithInsertedColumns(columnInsertionIndices, isAfter, dataKeys);
    }

    /// <summary>
    /// Inserts new dimensions next to reference columns given by grid index.
    /// </summary>
    public ChartObjectTabular WithInsertedColumns(ImmutableArray<int> columnInsertionIndices, bool isAfter,
        ImmutableArray<DataDimensionKey> dataKeys)
    {
        // Indices are resolved to keys against the current layout before anything changes, because
        // the data and the structure are both told where to insert by key.
        var keyBuilder = ImmutableArray.CreateBuilder<DataDimensionKey>(columnInsertionIndices.Length);
        foreach (var referenceIndex in columnInsertionIndices)
        {
            keyBuilder.Add(_chartStructureOrder.GetColumnKey(referenceIndex));
        }

        // MoveToImmutable requires the builder to be exactly full. The loop adds one key per
        // index, so the count equals the capacity set above.
        var referenceKeys = keyBuilder.MoveToImmutable();
        var data = _data.WithInsertedColumns(referenceKeys, isAfter, dataKeys);
        var structure = _chartStructureOrder.NormalDirection()
            ? _snapshot.AddCategories(referenceKeys, isAfter, dataKeys)
            : _snapshot.AddSeries(referenceKeys, isAfter, dataKeys);
        return new ChartObjectTabular(structure, data, _externalData);
    }

    IStructuredTabluarData IStructuredTabluarData.WithInsertedRows(ImmutableArray<int> rowInsertionIndices,
        bool isAfter, ImmutableArray<DataDimensionKey> dataKeys)
    {
        return WithInsertedRows(rowInsertionIndices, isAfter, dataKeys);
    }

    /// <summary>
    /// Row counterpart of WithInsertedColumns, with the same key resolution. It inserts series in
    /// the normal direction and categories otherwise.
    /// </summary>
    public ChartObjectTabular WithInsertedRows(ImmutableArray<int> rowInsertionIndices, bool isAfter,
        ImmutableArray<DataDimensionKey> dataKeys)
    {
        var keyBuilder = ImmutableArray.CreateBuilder<DataDimensionKey>(rowInsertionIndices.Length);
        foreach (var referenceIndex in rowInsertionIndices)
        {
            keyBuilder.Add(_chartStructureOrder.GetRowKey(referenceIndex));
        }

        var referenceKeys = keyBuilder.MoveToImmutable();
        var data = _data.WithInsertedRows(referenceKeys, isAfter, dataKeys);
        var structure = _chartStructureOrder.NormalDirection()
            ? _snapshot.AddSeries(referenceKeys, isAfter, dataKeys)
            : _snapshot.AddCategories(referenceKeys, isAfter, dataKeys);
        return new ChartObjectTabular(structure, data, _externalData);
    }

    IStructuredTabluarData IStructuredTabluarData.WithRemovedColumns(params ImmutableArray<int> columnIndices)
    {
        return WithRemovedColumns(columnIndices);
    }

    /// <summary>
    /// Removes grid columns by index from both the embedded data and the chart structure.
    /// </summary>
    public ChartObjectTabular WithRemovedColumns(params ImmutableArray<int> columnIndices)
    {
        // Indices at or past ColumnCount are dropped before key lookup. For the structure,
        // RemoveCategories and RemoveSeries apply their own range filter separately.
        var dataKeys = columnIndices
            .Where(x => x < ColumnCount)
            .Select(_chartStructureOrder.GetColumnKey)
            .ToImmutableArray();
        var data = _data.WithRemovedColumns(dataKeys);
        // The structure receives the unfiltered indices. The helper skips any index outside its
        // own range.
        var structure = _chartStructureOrder.NormalDirection()
            ? RemoveCategories(columnIndices)
            : RemoveSeries(columnIndices);
        return new ChartObjectTabular(structure, data, _externalData);
    }

    IStructuredTabluarData IStructuredTabluarData.WithRemovedRows(params ImmutableArray<int> rowIndices)
    {
        return WithRemovedRows(rowIndices);
    }

    public ChartObjectTabular WithRemovedRows(params ImmutableArray<int> rowIndices)
    {
        var dataKeys = rowIndices
            .Where(x => x < RowCount)
            .Select(_chartStructureOrder.GetRowKey)
            .ToImmutableArray();
        var data = _data.WithRemovedRows(dataKeys);
        var structure = _chartStructureOrder.NormalDirection()
            ? RemoveSeries(rowIndices)
            : RemoveCategories(rowIndices);
        return new ChartObjectTabular(structure, data, _externalData);
    }

    /// <summary>
    /// Turns grid indices into series keys and deletes those series. Indices below the offset or at
    /// or beyond the series-direction count are skipped, so header positions are never removed.
    /// </summary>
    private ChartStructure RemoveSeries(ImmutableArray<int> indices)
    {
        var serieDirectionCount = _chartStructureOrder.GetSeriesDirectionCount();
        var offset = _chartStructureOrder.GetSeriesCountOffset();

        // Series are rows in the normal direction, so the series data key is checked against the
        // external rows. Otherwise it is checked against the external columns.
        Func<DataDimensionKey, bool> isExternalDataKey = _chartStructureOrder.NormalDirection()
            ? dataKey => GetRowDataOrigin(dataKey) == DataOrigin.External
            : dataKey => GetColumnDataOrigin(dataKey) == DataOrigin.External;

        var seriesKeysBuilder = ImmutableHashSet.CreateBuilder<SeriesKey>();
        var externalSeriesKeysBuilder = ImmutableHashSet.CreateBuilder<SeriesKey>();
        foreach (var index in indices)
        {
            if (index < offset || index >= serieDirectionCount)
            {
                continue;
            }

            var serie = PlotDefinition.Series.Items[index - offset];
            seriesKeysBuilder.Add(serie.Key);
            if (isExternalDataKey(serie.DataKey))
            {
                // For a series backed by external data, the deterministic key derived from its
                // data key is collected as well. DeleteSeries then gets both the structure keys
                // and these derived keys.
                externalSeriesKeysBuilder.Add(ChartStructure.GenerateDeterministicSeriesKey(serie.DataKey));
            }
        }

        return _snapshot.DeleteSeries(seriesKeysBuilder.ToImmutable(), externalSeriesKeysBuilder.ToImmutable());
    }

    /// <summary>
    /// Category counterpart of RemoveSeries. It uses the category offset and count, checks external
    /// columns in the normal direction, and passes derived category keys to DeleteCategories.
    /// </summary>
    private ChartStructure RemoveCategories(ImmutableArray<int> indices)
    {
        var categoryDirectionCount = _chartStructureOrder.GetCategoryDirectionCount();
        var offset = _chartStructureOrder.GetCategoryCountOffset();

        Func<DataDimensionKey, bool> isExternalDataKey = _chartStructureOrder.NormalDirection()
            ? dataKey => GetColumnDataOrigin(dataKey) == DataOrigin.External
            : dataKey => GetRowDataOrigin(dataKey) == DataOrigin.External;

        var categoryKeysBuilder = ImmutableHashSet.CreateBuilder<StructureDimensionKey>();
        var externalCategoryKeysBuilder = ImmutableHashSet.CreateBuilder<StructureDimensionKey>();
        foreach (var index in indices)
        {
            if (index < offset || index >= categoryDirectionCount)
            {
                continue;
            }

            var category = _snapshot.Categories.Categories[index - offset];
            categoryKeysBuilder.Add(category.StructureKey);
            if (isExternalDataKey(category.DataKey))
            {
                externalCategoryKeysBuilder.Add(ChartStructure.GenerateDeterministicCategoryKey(category.DataKey));
            }
        }

        return _snapshot.DeleteCategories(categoryKeysBuilder.ToImmutable(), externalCategoryKeysBuilder.ToImmutable());
    }

    /// <summary>
    /// Removes series by key. Each known key is turned into its grid data key, which is removed
    /// from the embedded rows or columns, and the series are deleted from the structure.
    /// </summary>
    public ChartObjectTabular WithRemovedSeries(ImmutableHashSet<SeriesKey> seriesKeys)
    {
        var offset = _chartStructureOrder.GetSeriesCountOffset();
        // The series list position plus the series offset gives the grid index. That index is read
        // as a row key in the normal direction and as a column key otherwise.
        Func<int, DataDimensionKey> dataKeyFromSerieIndex = _chartStructureOrder.NormalDirection()
            ? i => _chartStructureOrder.GetRowKey(offset + i)
            : i => _chartStructureOrder.GetColumnKey(offset + i);

        Func<DataDimensionKey, bool> isExternalDataKey = _chartStructureOrder.NormalDirection()
            ? dataKey => GetRowDataOrigin(dataKey) == DataOrigin.External
            : dataKey => GetColumnDataOrigin(dataKey) == DataOrigin.External;

        var embeddedDataKeysBuilder = ImmutableArray.CreateBuilder<DataDimensionKey>();
        var externalSeriesKeysBuilder = ImmutableHashSet.CreateBuilder<SeriesKey>();
        foreach (var seriesKey in seriesKeys)
        {
            var serieIndex = PlotDefinition.Series.Items.FindIndex(i => i.Key == seriesKey);
            // Keys missing from the plot are skipped for the data. The full key set is still
            // passed to DeleteSeries below.
            if (serieIndex == -1)
            {
                continue;
            }

            var dataKey = dataKeyFromSerieIndex(serieIndex);
            embeddedDataKeysBuilder.Add(dataKey);
            if (isExternalDataKey(dataKey))
            {
                externalSeriesKeysBuilder.Add(ChartStructure.GenerateDeterministicSeriesKey(dataKey));
            }
        }

        var embeddedDataKeys = embeddedDataKeysBuilder.ToImmutable();
        // Embedded data is removed along the same axis that the data key was read from above.
        var data = _chartStructureOrder.NormalDirection()
            ? _data.WithRemovedRows(embeddedDataKeys)
            : _data.WithRemovedColumns(embeddedDataKeys);

        return new ChartObjectTabular(_snapshot.DeleteSeries(seriesKeys, externalSeriesKeysBuilder.ToImmutable()),
            data, _externalData);
    }

    /// <summary>
    /// Category counterpart of WithRemovedSeries. Positions plus the category offset give column
    /// keys in the normal direction and row keys otherwise.
    /// </summary>
    public ChartObjectTabular WithRemovedCategories(ImmutableHashSet<StructureDimensionKey> categoryKeys)
    {
        var offset = _chartStructureOrder.GetCategoryCountOffset();
        Func<int, DataDimensionKey> dataKeyFromCategoryIndex = _chartStructureOrder.NormalDirection()
            ? i => _chartStructureOrder.GetColumnKey(offset + i)
            : i => _chartStructureOrder.GetRowKey(offset + i);

        Func<DataDimensionKey, bool> isExternalDataKey = _chartStructureOrder.NormalDirection()
            ? dataKey => GetColumnDataOrigin(dataKey) == DataOrigin.External
            : dataKey => GetRowDataOrigin(dataKey) == DataOrigin.External;

        var embeddedDataKeysBuilder = ImmutableArray.CreateBuilder<DataDimensionKey>();
        var externalCategoryKeysBuilder = ImmutableHashSet.CreateBuilder<StructureDimensionKey>();
        foreach (var categoryKey in categoryKeys)
        {
            var categoryIndex = _snapshot.Categories.Categories.FindIndex(i => i.StructureKey == categoryKey);
            if (categoryIndex == -1)
            {
                continue;
            }

            var dataKey = dataKeyFromCategoryIndex(categoryIndex);
            embeddedDataKeysBuilder.Add(dataKey);
            if (isExternalDataKey(dataKey))
            {
                externalCategoryKeysBuilder.Add(ChartStructure.GenerateDeterministicCategoryKey(dataKey));
            }
        }

        var embeddedDataKeys = embeddedDataKeysBuilder.ToImmutable();
        var data = _chartStructureOrder.NormalDirection()
            ? _data.WithRemovedColumns(embeddedDataKeys)
            : _data.WithRemovedRows(embeddedDataKeys);

        return new ChartObjectTabular(
            _snapshot.DeleteCategories(categoryKeys, externalCategoryKeysBuilder.ToImmutable()), data, _externalData);
    }

    /// <summary>
    /// Updates page object data to be suitable to refer to another external data
    /// </summary>
    public ChartObjectTabular WithPageObjectDataDimensionsRemapped(KeyMap keyMap, IReadableData? newExternalData)
    {
        // With new external data, the embedded data is cropped to that data's row and column
        // counts before the structure is evaluated against it.
        var pageObjectData = newExternalData is not null
            ? this.CropData(_data, newExternalData.Rows.Length, newExternalData.Columns.Length)
            : _data;

        // The snapshot is still evaluated against the current external data, layered with the
        // possibly cropped embedded data.
        var pipeData = new PipelineData(new CompositeData2(_externalData ?? ExternalData.Empty, pageObjectData));
        // Baking turns the snapshot back into a structure, which is evaluated again and then has
        // its keys rewritten through the key map.
        var structure = _snapshot.Bake().GetSnapshot(pipeData).RemapKeys(keyMap);
        // The result carries no embedded data, so every cell then comes from the new external
        // data.
        var data = EmbeddedOverridableData.Empty;
        return new ChartObjectTabular(structure, data, newExternalData);
    }

    /// <summary>
    /// Creates a page object tabular data object with no embedded data and categories, series and axis configuration
    /// that matches the data dimension in <paramref name="pageObjectData"/>.
    /// </summary>
    public IStructuredTabluarData WithRemovedPageObjectDataDimensions(EmbeddedOverridableData pageObjectData)
    {
        // Collects the grid positions of the given data's columns. Keys this grid does not show
        // are skipped, so the builder may hold fewer items than its capacity.
        var columnIndices = ImmutableArray.CreateBuilder<int>(pageObjectData.Columns.Length);
        foreach (var dataDimension in pageObjectData.Columns)
        {
            var dimensionIndex = Columns.FindIndex(x => x.TabularKey == dataDimension.Key);
            if (dimensionIndex < 0)
            {
                continue;
            }

            columnIndices.Add(dimensionIndex);
        }

        // Same collection for rows. ToImmutable is used below instead of MoveToImmutable because
        // the builders may not be full.
        var rowIndices = ImmutableArray.CreateBuilder<int>(pageObjectData.Rows.Length);
        foreach (var dataDimension in pageObjectData.Rows)
        {
            var dimensionIndex = Rows.FindIndex(x => x.TabularKey == dataDimension.Key);
            if (dimensionIndex < 0)
            {
                continue;
            }

            rowIndices.Add(dimensionIndex);
        }

        // The positions are turned back into this grid's keys and then removed from the embedded
        // data. Removal is by key, so columns and rows can be dropped one after the other.
        var dataKeysToBeRemoved = columnIndices.ToImmutable()
            .Where(x => x < ColumnCount)
            .Select(_chartStructureOrder.GetColumnKey)
            .ToImmutableArray();
        var dataKeysToBeRemovedOnRowIndices = rowIndices.ToImmutable()
            .Where(x => x < RowCount)
            .Select(_chartStructureOrder.GetRowKey)
            .ToImmutableArray();

        var embeddedData = _data
            .WithRemovedColumns(dataKeysToBeRemoved)
            .WithRemovedRows(dataKeysToBeRemovedOnRowIndices);

        // DeleteAll resets the structure, while the external data reference is kept unchanged.
        return new ChartObjectTabular(_snapshot.DeleteAll(), embeddedData, _externalData);
    }

    /// <summary>
    /// Rows are series in the normal direction, so the exclude is looked up by the deterministic
    /// series key of the row's data key. Otherwise it is looked up by the category key.
    /// </summary>
    public bool HasRowExclude(DataDimensionKey dataKey)
    {
        if (_chartStructureOrder.NormalDirection())
        {
            var key = ChartStructure.GenerateDeterministicSeriesKey(dataKey);
            return _snapshot.HasSerieExclude(key);
        }

        var key2 = ChartStructure.GenerateDeterministicCategoryKey(dataKey);
        return _snapshot.HasCategoryExclude(key2);
    }

    /// <summary>
    /// Mirror of HasRowExclude. Columns are categories in the normal direction and series
    /// otherwise.
    /// </summary>
    public bool HasColumnExclude(DataDimensionKey dataKey)
    {
        if (_chartStructureOrder.NormalDirection())
        {
            var key = ChartStructure.GenerateDeterministicCategoryKey(dataKey);
            return _snapshot.HasCategoryExclude(key);
        }

        var key2 = ChartStructure.GenerateDeterministicSeriesKey(dataKey);
        return _snapshot.HasSerieExclude(key2);
    }

    public bool HasExcludes()
    {
        return _snapshot.ExcludeCount > 0;
    }

    IStructuredTabluarData IStructuredTabluarData.ClearExcludes()
    {
        return ClearExcludes();
    }

    public ChartObjectTabular ClearExcludes()
    {
        return new ChartObjectTabular(_snapshot.ClearExcludes(), _data, _externalData);
    }

    IStructuredTabluarData IStructuredTabluarData.HideColumns(params ImmutableArray<int> columnIndices)
    {
        return HideColumns(columnIndices);
    }

    /// <summary>
    /// Hides the categories or series behind the given columns, depending on direction. Embedded
    /// data is kept, and only the snapshot changes.
    /// </summary>
    public ChartObjectTabular HideColumns(params ImmutableArray<int> columnIndices)
    {
        return !_chartStructureOrder.NormalDirection() ? HideSeries(columnIndices) : HideCategories(columnIndices);
    }

    IStructuredTabluarData IStructuredTabluarData.HideRows(params ImmutableArray<int> rowIndices)
    {
        return HideRows(rowIndices);
    }

    public ChartObjectTabular HideRows(params ImmutableArray<int> rowIndices)
    {
        return !_chartStructureOrder.NormalDirection() ? HideCategories(rowIndices) : HideSeries(rowIndices);
    }

    /// <summary>
    /// Keeps only indices in the range from the series offset up to but not including the
    /// series-direction count. It turns them into series keys and hides those series.
    /// </summary>
    public ChartObjectTabular HideSeries(ImmutableArray<int> indices)
    {
        var serieDirectionCount = _chartStructureOrder.GetSeriesDirectionCount();
        var offset = _chartStructureOrder.GetSeriesCountOffset();

        var seriesKeys = indices
            .Where(i => i < serieDirectionCount && i >= offset)
            .Select(i => PlotDefinition.Series.Items[i - offset].Key)
            .ToImmutableArray();

        return HideSeries(seriesKeys);
    }

    public ChartObjectTabular HideSeries(ImmutableArray<SeriesKey> seriesKeys)
    {
        return new ChartObjectTabular(_snapshot.HideSeries(seriesKeys), _data, _externalData);
    }

    /// <summary>
    /// Category counterpart of HideSeries by index, with the same range filter based on the
    /// category offset and count.
    /// </summary>
    public ChartObjectTabular HideCategories(ImmutableArray<int> indices)
    {
        var categoryDirectionCount = _chartStructureOrder.GetCategoryDirectionCount();
        var offset = _chartStructureOrder.GetCategoryCountOffset();

        var categoryKeys = indices
            .Where(i => i < categoryDirectionCount && i >= offset)
            .Select(i => _snapshot.Categories.Categories[i - offset].StructureKey)
            .ToImmutableArray();

        return HideCategories(categoryKeys);
    }

    public ChartObjectTabular HideCategories(ImmutableArray<StructureDimensionKey> categoryKeys)
    {
        return new ChartObjectTabular(_snapshot.HideCategories(categoryKeys), _data, _externalData);
    }

    IStructuredTabluarData IStructuredTabluarData.UnhideColumns(params ImmutableArray<int> columnIndices)
    {
        return UnhideColumns(columnIndices);
    }

    public ChartObjectTabular UnhideColumns(params ImmutableArray<int> columnIndices)
    {
        return !_chartStructureOrder.NormalDirection() ? UnhideSeries(columnIndices) : UnhideCategories(columnIndices);
    }

    IStructuredTabluarData IStructuredTabluarData.UnhideRows(params ImmutableArray<int> rowIndices)
    {
        return UnhideRows(rowIndices);
    }

    public ChartObjectTabular UnhideRows(params ImmutableArray<int> rowIndices)
    {
        return !_chartStructureOrder.NormalDirection() ? UnhideCategories(rowIndices) : UnhideSeries(rowIndices);
    }

    /// <summary>
    /// Uses the same index filter and key translation as HideSeries, then unhides the series in the
    /// snapshot.
    /// </summary>
    public ChartObjectTabular UnhideSeries(ImmutableArray<int> indices)
    {
        var serieDirectionCount = _chartStructureOrder.GetSeriesDirectionCount();
        var offset = _chartStructureOrder.GetSeriesCountOffset();

        var seriesKeys = indices
            .Where(i => i < serieDirectionCount && i >= offset)
            .Select(i => PlotDefinition.Series.Items[i - offset].Key)
            .ToImmutableArray();

        return new ChartObjectTabular(_snapshot.UnhideSeries(seriesKeys), _data, _externalData);
    }

    /// <summary>
    /// Uses the same index filter and key translation as HideCategories, then unhides the
    /// categories in the snapshot.
    /// </summary>
    public ChartObjectTabular UnhideCategories(ImmutableArray<int> indices)
    {
        var categoryDirectionCount = _chartStructureOrder.GetCategoryDirectionCount();
        var offset = _chartStructureOrder.GetCategoryCountOffset();

        var categoryKeys = indices
            .Where(i => i < categoryDirectionCount && i >= offset)
            .Select(i => _snapshot.Categories.Categories[i - offset].StructureKey)
            .ToImmutableArray();

        return new ChartObjectTabular(_snapshot.UnhideCategories(categoryKeys), _data, _externalData);
    }

    /// <summary>
    /// Bakes the snapshot into a structure, replaces the categories with a copy carrying the new
    /// sorting definition, and builds a new instance, which evaluates the structure again.
    /// </summary>
    public ChartObjectTabular WithCategoriesSortingDefinition(ChartSortingDefinition sortingDefinition)
    {
        var structure = _snapshot.Bake();
        structure = structure.Categories
            .WithSortingDefinition(sortingDefinition)
            .Pipe(structure.WithCategories);
        return new ChartObjectTabular(structure, _data, _externalData);
    }

    /// <summary>
    /// Same as WithCategoriesSortingDefinition, but the sorting definition is set on the series and
    /// the change is threaded through the plot definition into the structure.
    /// </summary>
    public ChartObjectTabular WithSeriesSortingDefinition(ChartSortingDefinition sortingDefinition)
    {
        var structure = _snapshot.Bake();
        structure = structure.PlotDefinition.Series
            .WithSortingDefinition(sortingDefinition)
            .Pipe(structure.PlotDefinition.WithSeries)
            .Pipe(structure.WithPlotDefinition);
        return new ChartObjectTabular(structure, _data, _externalData);
    }

    /// <summary>
    /// Bakes the snapshot on every call. It returns true when either the categories or the series
    /// carry a sorting definition.
    /// </summary>
    public bool HasSortingDefinition()
    {
        var structure = _snapshot.Bake();
        return structure.Categories.SortingDefinition is not null ||
               structure.PlotDefinition.Series.SortingDefinition is not null;
    }
}
