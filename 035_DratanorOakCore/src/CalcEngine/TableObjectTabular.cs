/*
 * Presents a table object as a grid of rows and columns for the calculation engine by combining
 * three parts: a snapshot that fixes row and column order, visibility, sorting and excludes;
 * page-level overlay cells held in EmbeddedOverridableData; and an optional bound external data
 * source. Display indices are turned into data keys through the snapshot, and cell reads check the
 * page-level cells first and fall back to the external source. Instances are immutable. Each edit,
 * structural change, hide, sort or reset builds a new instance around an updated snapshot and/or
 * page data and carries over the external data, kind and localization unchanged. Populate and
 * Flatten export the current state.
 */
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Tabular;
using Dratanor.Data.Localization;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Tables.Dimensions;
using static Dratanor.Oak.Core.Tables.Structure;
using Grunt.CalculationEngine.Helpers;
using Grunt.CalculationEngine.Parser.Expressions;
using Ordering = Dratanor.Oak.Core.Tables.Ordering;

namespace Dratanor.Oak.Core.CalcEngine;

public sealed class TableObjectTabular : IStructuredTabluarData
{
	/// <summary>
	/// Holds the display order of rows and columns. Every int index parameter in this class is a
	/// position in AllRows or AllColumns, not a position in the external data.
	/// </summary>
	private readonly Snapshot _snapshot;

	/// <summary>
	/// Page-level cells and dimensions. Structural edits update these together with the snapshot so
	/// that both keep agreeing on data keys.
	/// </summary>
	private readonly EmbeddedOverridableData _data;
	private readonly TableObjectKind _kind;
	/// <summary>
	/// Null means there is no bound source. In that case every origin query reports Calculated,
	/// GetCell returns only page-level cells, and EditCount is 0.
	/// </summary>
	private readonly IReadableData? _externalData;
	private readonly LocalizationInfo _localizationInfo;

	/// <summary>
	/// Wraps a ready-made snapshot without rebuilding it. Every method that returns a modified
	/// instance comes through here.
	/// </summary>
	public TableObjectTabular(Snapshot snapshot, EmbeddedOverridableData data, IReadableData? externalData, TableObjectKind kind, LocalizationInfo localizationInfo)
	{
		_snapshot = snapshot;
		_data = data;
		_kind = kind;
		_externalData = externalData;
		_localizationInfo = localizationInfo;
	}

	public TableObjectTabular(Structure structure, EmbeddedOverridableData data, IReadableData? externalData, TableObjectKind kind, LocalizationInfo localizationInfo)
	{
		// Builds the snapshot from the structure against the external data layered with the page
		// data. An absent source becomes ExternalData.Empty, so the composite always has two
		// parts.
		IReadableData cd = externalData ?? ExternalData.Empty;
		CompositeData2 pageObjectDataAndExternalData = new CompositeData2(cd, data);
		PipelineData externalDataPipeline = new PipelineData(pageObjectDataAndExternalData);
		var snapshot = structure.ToSnapshot(externalDataPipeline, kind, localizationInfo);
		_snapshot = snapshot;
		_data = data;
		_kind = kind;
		_externalData = externalData;
		_localizationInfo = localizationInfo;
	}

	public TableObjectTabular(TableObject tableObject, IReadableData? externalData)
	{
		// Only a concrete Structure can produce a snapshot; any other structure type throws
		// InvalidOperationException.
		if (tableObject.Structure is not Structure structure) throw new InvalidOperationException("Must be Structure");
		var cd = externalData ?? ExternalData.Empty;
		CompositeData2 pageObjectDataAndExternalData = new CompositeData2(cd, tableObject.Data);
		PipelineData externalDataPipeline = new PipelineData(pageObjectDataAndExternalData);
		_snapshot = structure.ToSnapshot(externalDataPipeline, tableObject.Kind, tableObject.LocalizationInfo);
		_data = tableObject.Data;
		_kind = tableObject.Kind;
		_externalData = externalData;
		_localizationInfo = tableObject.LocalizationInfo;
	}

	public TableObjectTabular(TableObjectResult tableResult)
	{
		_snapshot = tableResult.Structure;
		_data = tableResult.TableObject.Data;
		_kind = tableResult.TableObject.Kind;
		// The 'as' cast leaves _externalData null when the data service's data is not an
		// IReadableData, so the table then behaves as if it had no external source.
		_externalData = tableResult.DataService.Data as IReadableData;
		_localizationInfo = tableResult.TableObject.LocalizationInfo;
	}

	public int ColumnCount => _snapshot.AllColumns.Length;
	public int RowCount => _snapshot.AllRows.Length;
	public EmbeddedOverridableData PageObjectData => _data;

	/// <summary>Number of page-level content overlays that edit the external (bound) data.</summary>
	public int EditCount
	{
		get
		{
			// Without external data no overlay can count as an edit of bound data.
			if (_externalData is null) return 0;
			var count = 0;
			using var enumerator = _data.GetOverlayDataEnumerator();
			while (enumerator.MoveNext())
			{
				var overlay = enumerator.Current;
				// Each overlay is matched by key against the external rows and columns with linear
				// searches. An overlay on a row or column that exists only at page level is not
				// counted.
				if (_externalData.Rows.FindIndex(x => x.Key == overlay.Key.RowKey) >= 0 && _externalData.Columns.FindIndex(x => x.Key == overlay.Key.ColumnKey) >= 0)
					count++;
			}
			return count;
		}
	}
	public IEnumerable<ITabularDataDimension> Columns => _snapshot.AllColumns;
	public IEnumerable<ITabularDataDimension> Rows => _snapshot.AllRows;

	public DataOrigin GetColumnDataOrigin(DataDimensionKey dataDimensionKey)
	{
		// A dimension counts as External only when its data key appears among the external
		// source's column keys.
		if (_externalData == null) return DataOrigin.Calculated;
		if (!_externalData.Columns.Any(x => x.Key == dataDimensionKey)) return DataOrigin.Calculated;
		return DataOrigin.External;
	}

	public DataOrigin GetRowDataOrigin(DataDimensionKey dataDimensionKey)
	{
		if (_externalData == null) return DataOrigin.Calculated;
		if (!_externalData.Rows.Any(x => x.Key == dataDimensionKey)) return DataOrigin.Calculated;
		return DataOrigin.External;
	}

	/// <summary>True when a page-level overlay for this cell lies within the external data extent (a real "content edit").</summary>
	public bool IsCellEdited(int rowIndex, int columnIndex)
	{
		// Both coordinates must lie within the external extent, and only then is the page data
		// asked whether the cell itself is edited. Overlays on page-only rows or columns therefore
		// never report true.
		if (_externalData == null) return false;
		var key = GetDataKey(rowIndex, columnIndex);
		if (_externalData.Rows.FindIndex(x => x.Key == key.RowKey) is ( < 0)) return false;
		if (_externalData.Columns.FindIndex(x => x.Key == key.ColumnKey) is ( < 0)) return false;
		return _data.IsCellEdited(key);
	}

	/// <summary>Origin ignoring page-level overrides: External only for cells backed by external data, otherwise Calculated.</summary>
	public DataOrigin GetDataOriginExcludingOverrides(int rowIndex, int columnIndex)
	{
		// A page-level cell at this key makes the result Calculated before the external data is
		// consulted, so External is returned only for cells that come from the bound source alone.
		var key = GetDataKey(rowIndex, columnIndex);
		if (_data.TryGetCell(key) is not null) return DataOrigin.Calculated;
		if (_externalData == null) return DataOrigin.Calculated;
		if (_externalData.Rows.FindIndex(x => x.Key == key.RowKey) is ( < 0)) return DataOrigin.Calculated;
		if (_externalData.Columns.FindIndex(x => x.Key == key.ColumnKey) is ( < 0)) return DataOrigin.Calculated;
		return DataOrigin.External;
	}

	public DimensionMeta GetRowMeta(int rowIndex)
	{
		// The index is used directly on AllRows without a range check, so it must be a valid
		// display position.
		var rowDimension = _snapshot.AllRows[rowIndex];
		var isVisible = rowDimension.IsVisible;
		// Every argument except the key and null is derived from the single visibility flag, with
		// the fourth fixed to true.
		return new DimensionMeta(rowDimension.TabularKey, null, isVisible, true, isVisible, !isVisible);
	}

	public DimensionMeta GetColumnMeta(int columnIndex)
	{
		var columnDimension = _snapshot.AllColumns[columnIndex];
		var isVisible = columnDimension.IsVisible;
		return new DimensionMeta(columnDimension.TabularKey, null, isVisible, true, isVisible, !isVisible);
	}

	public ContentCell GetCell(int rowIndex, int columnIndex)
	{
		var key = GetDataKey(rowIndex, columnIndex);
		var cellData = _data.TryGetCell(key);
		// A page-level cell wins over any external value at the same key.
		if (cellData is not null) return cellData;

		if (_externalData is null) return ContentCell.Empty;

		var rowIdx = _externalData.Rows.FindIndex(x => x.Key == key.RowKey);
		if (rowIdx < 0) return ContentCell.Empty;

		var colIdx = _externalData.Columns.FindIndex(x => x.Key == key.ColumnKey);
		if (colIdx < 0) return ContentCell.Empty;

		// The offset runs from the display position to the cell's position in the external source.
		// For example, display row 2, column 1 backed by external row 5, column 3 gives a relative
		// offset of 3 rows and 2 columns.
		var address = AddressTransformer.FormatR1C1(CellReferenceType.Relative, rowIdx - rowIndex, colIdx - columnIndex);

		// The returned cell keeps the external value but carries a "=!" formula with that relative
		// address, so the grid shows the cell as a reference into the external data rather than as
		// a literal.
		return _externalData.GetCell(key).WithFormula("=!" + address);
	}

	/// <summary>Resolves the external source coordinates backing a display cell, or false when not external.</summary>
	public bool GetExternalReferenceForCell(int rowIndex, int columnIndex, out int extRow, out int extColumn)
	{
		// The out values start at 0 so they are defined on the early false return; after a failed
		// lookup they can hold -1 instead.
		extRow = 0;
		extColumn = 0;
		if (_externalData is null) return false;
		var key = GetDataKey(rowIndex, columnIndex);
		extRow = _externalData.Rows.FindIndex(x => x.Key == key.RowKey);
		if (extRow < 0) return false;
		extColumn = _externalData.Columns.FindIndex(x => x.Key == key.ColumnKey);
		// extRow stays set even when the column lookup fails and false is returned.
		return extColumn >= 0;
	}

	/// <summary>
	/// Explicit interface forwarder so callers holding the interface still receive the new
	/// immutable instance.
	/// </summary>
	ITabularData ITabularData.SetCell(int rowIndex, int columnIndex, ContentCell cell) => SetCell(rowIndex, columnIndex, cell);
	public TableObjectTabular SetCell(int rowIndex, int columnIndex, ContentCell cell)
	{
		var key = GetDataKey(rowIndex, columnIndex);
		// Only the page data changes; the snapshot is reused because editing a cell does not alter
		// structure.
		var data = _data.SetCell(key, cell);

		return new TableObjectTabular(_snapshot, data, _externalData, _kind, _localizationInfo);
	}

	ITabularData ITabularData.ClearCell(int rowIndex, int columnIndex) => ClearCell(rowIndex, columnIndex);
	public TableObjectTabular ClearCell(int rowIndex, int columnIndex)
	{
		var key = GetDataKey(rowIndex, columnIndex);
		// Removes the page-level cell at this key. If the key is bound, GetCell then falls back to
		// the external value again.
		var data = _data.ClearCell(key);

		return new TableObjectTabular(_snapshot, data, _externalData, _kind, _localizationInfo);
	}

	public bool TryGetIndex(CellStructureKey key, out (int rowStructureList, int columnStructureList) index)
	{
		// The column is looked up first. A missing column yields (-1, -1), while a missing row
		// yields (-1, columnIndex), so callers can tell which side failed from the returned tuple.
		var columnKeyIndex = _snapshot.AllColumns.FindIndex(x => x.StructureKey == key.ColumnKey);
		if (columnKeyIndex < 0)
		{
			index = (-1, -1);
			return false;
		}

		var rowKeyIndex = _snapshot.AllRows.FindIndex(x => x.StructureKey == key.RowKey);
		if (rowKeyIndex < 0)
		{
			index = (-1, columnKeyIndex);
			return false;
		}

		index = (rowKeyIndex, columnKeyIndex);
		return true;
	}

	/// <summary>
	/// Maps display positions to data keys. CellDataKey takes the column key before the row key, so
	/// the argument order here is reversed from this method's parameters.
	/// </summary>
	private CellDataKey GetDataKey(int rowIndex, int columnIndex)
	{
		var columnKey = _snapshot.AllColumns[columnIndex].DataKey;
		var rowKey = _snapshot.AllRows[rowIndex].DataKey;
		var key = new CellDataKey(columnKey, rowKey);
		return key;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public TableObject Populate(TableObject tableObject)
	{
		// Bakes the snapshot back into a structure and attaches the current page data, producing a
		// table object that reflects every change made through this wrapper.
		return tableObject.WithTabularStructure(_snapshot.Bake(), _data);
	}

	public FlatCompositeTabular Flatten()
	{
		// Copies the current ordered, already-sorted dimension lists, so the flat view keeps the
		// display order at the time of the call.
		var columns = _snapshot.AllColumns.Cast<ITabularDataDimension>().ToImmutableArray();
		var rows = _snapshot.AllRows.Cast<ITabularDataDimension>().ToImmutableArray();
		return new FlatCompositeTabular(_data, _externalData, columns, rows);
	}

	public TableObjectTabular WithMovedColumns(ImmutableHashSet<StructureDimensionKey> fromIndices, StructureDimensionKey toIndex, bool isAfter)
	{
		// Dimensions are identified by structure key rather than index, so the move is independent
		// of current positions; isAfter chooses which side of the target they land on.
		var order = isAfter ? Ordering.After : Ordering.Before;
		var movedSnapshot = _snapshot.MoveColumns(fromIndices, toIndex, order);

		return new TableObjectTabular(movedSnapshot, _data, _externalData, _kind, _localizationInfo);
	}

	public TableObjectTabular WithMovedRows(ImmutableHashSet<StructureDimensionKey> fromIndices, StructureDimensionKey toIndex, bool isAfter)
	{
		var order = isAfter ? Ordering.After : Ordering.Before;
		var movedSnapshot = _snapshot.MoveRows(fromIndices, toIndex, order);

		return new TableObjectTabular(movedSnapshot, _data, _externalData, _kind, _localizationInfo);
	}

	IStructuredTabluarData IStructuredTabluarData.WithAppendedColumns(params ImmutableArray<DataDimensionKey> dataKeys) => WithAppendedColumns(dataKeys);
	public TableObjectTabular WithAppendedColumns(params ImmutableArray<DataDimensionKey> dataKeys)
	{
		// The snapshot and the page data both receive the same data keys, keeping the new
		// dimensions addressable in both.
		var newSnapshot = _snapshot.AddBlankColumns(dataKeys);
		var data = _data.WithAppendedColumns(dataKeys);
		return new TableObjectTabular(newSnapshot, data, _externalData, _kind, _localizationInfo);
	}

	IStructuredTabluarData IStructuredTabluarData.WithAppendedRows(params ImmutableArray<DataDimensionKey> dataKeys) => WithAppendedRows(dataKeys);

	public TableObjectTabular WithAppendedRows(params ImmutableArray<DataDimensionKey> dataKeys)
	{
		var newSnapshot = _snapshot.AddBlankRows(dataKeys);
		var data = _data.WithAppendedRows(dataKeys);
		return new TableObjectTabular(newSnapshot, data, _externalData, _kind, _localizationInfo);
	}

	IStructuredTabluarData IStructuredTabluarData.WithInsertedColumns(ImmutableArray<int> columnInsertionIndices, bool isAfter, ImmutableArray<DataDimensionKey> dataKeys) => WithInsertedColumns(columnInsertionIndices, isAfter, dataKeys);
	public TableObjectTabular WithInsertedColumns(ImmutableArray<int> columnInsertionIndices, bool isAfter, ImmutableArray<DataDimensionKey> dataKeys, Func<DataDimensionKey, StructureDimensionKey>? keyGenerator = null, Func<GridLength, GridLength>? sizeResolver = null)
	{
		// Each insertion index is resolved to its anchor column's structure key, which the
		// snapshot needs, and to its data key, which the page data needs. dataKeys supplies the
		// keys of the new columns.
		var columnInsertions = ImmutableArray.CreateBuilder<StructureDimensionKey>(columnInsertionIndices.Length);
		var dataDimensionKeys = ImmutableArray.CreateBuilder<DataDimensionKey>(columnInsertionIndices.Length);
		foreach (var insertionIndex in columnInsertionIndices)
		{
			columnInsertions.Add(_snapshot.AllColumns[insertionIndex].StructureKey);
			dataDimensionKeys.Add(_snapshot.AllColumns[insertionIndex].DataKey);
		}
		var ordering = isAfter ? Ordering.After : Ordering.Before;
		// By default sizes pass through unchanged, and each new column's structure key is derived
		// deterministically from its data key.
		sizeResolver ??= x => x;
		keyGenerator ??= Structure.GenerateDeterministicStructureKey;
		var newSnapshot = _snapshot.InsertColumns(columnInsertions.MoveToImmutable(), dataKeys, ordering, keyGenerator, sizeResolver);
		var data = _data.WithInsertedColumns(dataDimensionKeys.MoveToImmutable(), isAfter, dataKeys);
		return new TableObjectTabular(newSnapshot, data, _externalData, _kind, _localizationInfo);
	}

	public TableObjectTabular WithInsertedColumns(ImmutableArray<StructureDimensionKey> columnInsertions, bool isAfter, ImmutableArray<DataDimensionKey> dataKeys, Func<DataDimensionKey, StructureDimensionKey>? keyGenerator = null, Func<GridLength, GridLength>? sizeResolver = null)
	{
		var columnInsertionIndices = ImmutableArray.CreateBuilder<int>(columnInsertions.Length);
		for (var i = 0; i < columnInsertions.Length; ++i)
		{
			// Every key must name a column present in the snapshot, because the index found here
			// is passed on and used to index AllColumns.
			var columnInsertionIndex = _snapshot.AllColumns.FindIndex(x => x.StructureKey == columnInsertions[i]);
			columnInsertionIndices.Add(columnInsertionIndex);
		}
		return WithInsertedColumns(columnInsertionIndices.MoveToImmutable(), isAfter, dataKeys, keyGenerator, sizeResolver);
	}

	public TableObjectTabular WithInsertedColumns(ImmutableArray<StructureDimensionKey> columnInsertions, bool isAfter, IUniqueKeyGenerator<DataDimensionKey> dataKeyGenerator, Func<DataDimensionKey, StructureDimensionKey>? keyGenerator = null, Func<GridLength, GridLength>? sizeResolver = null)
	{
		var dataKeys = ImmutableArray.CreateBuilder<DataDimensionKey>(columnInsertions.Length);
		var columnInsertionIndices = ImmutableArray.CreateBuilder<int>(columnInsertions.Length);
		for (var i = 0; i < columnInsertions.Length; ++i)
		{
			var columnInsertionIndex = _snapshot.AllColumns.FindIndex(x => x.StructureKey == columnInsertions[i]);
			columnInsertionIndices.Add(columnInsertionIndex);
			// Draws one fresh data key per insertion point, so n anchors always produce n new
			// columns.
			dataKeys.Add(dataKeyGenerator.GetNext());
		}
		return WithInsertedColumns(columnInsertionIndices.MoveToImmutable(), isAfter, dataKeys.MoveToImmutable(), keyGenerator, sizeResolver);
	}

	IStructuredTabluarData IStructuredTabluarData.WithInsertedRows(ImmutableArray<int> rowInsertionIndices, bool isAfter, ImmutableArray<DataDimensionKey> dataKeys) => WithInsertedRows(rowInsertionIndices, isAfter, dataKeys);
	public TableObjectTabular WithInsertedRows(ImmutableArray<int> rowInsertionIndices, bool isAfter, ImmutableArray<DataDimensionKey> dataKeys, Func<DataDimensionKey, StructureDimensionKey>? keyGenerator = null, Func<GridLength, GridLength>? sizeResolver = null)
	{
		// Same resolution as for columns: anchor structure keys go to the snapshot and anchor data
		// keys go to the page data.
		var rowInsertions = ImmutableArray.CreateBuilder<StructureDimensionKey>(rowInsertionIndices.Length);
		var dataDimensionKeys = ImmutableArray.CreateBuilder<DataDimensionKey>(rowInsertionIndices.Length);
		foreach (var insertionIndex in rowInsertionIndices)
		{
			rowInsertions.Add(_snapshot.AllRows[insertionIndex].StructureKey);
			dataDimensionKeys.Add(_snapshot.AllRows[insertionIndex].DataKey);
		}

		var ordering = isAfter ? Ordering.After : Ordering.Before;
		sizeResolver ??= x => x;
		// With the default generator the same data key always produces the same structure key.
		// HasRowExclude relies on this derivation too.
		keyGenerator ??= Structure.GenerateDeterministicStructureKey;
		var newSnapshot = _snapshot.InsertRows(rowInsertions.MoveToImmutable(), dataKeys, ordering, keyGenerator, sizeResolver);
		var data = _data.WithInsertedRows(dataDimensionKeys.MoveToImmutable(), isAfter, dataKeys);
		return new TableObjectTabular(newSnapshot, data, _externalData, _kind, _localizationInfo);
	}

	public TableObjectTabular WithInsertedRows(ImmutableArray<StructureDimensionKey> rowInsertions, bool isAfter, ImmutableArray<DataDimensionKey> dataKeys, Func<DataDimensionKey, StructureDimensionKey>? keyGenerator = null, Func<GridLength, GridLength>? sizeResolver = null)
	{
		var rowInsertionIndices = ImmutableArray.CreateBuilder<int>(rowInsertions.Length);
		for (var i = 0; i < rowInsertions.Length; ++i)
		{
			// Each key must match a row in the snapshot, since the resulting index is used to
			// index AllRows.
			var rowInsertionIndex = _snapshot.AllRows.FindIndex(x => x.StructureKey == rowInsertions[i]);
			rowInsertionIndices.Add(rowInsertionIndex);
		}
		return WithInsertedRows(rowInsertionIndices.MoveToImmutable(), isAfter, dataKeys, keyGenerator, sizeResolver);
	}

	public TableObjectTabular WithInsertedRows(ImmutableArray<StructureDimensionKey> rowInsertions, bool isAfter, IUniqueKeyGenerator<DataDimensionKey> dataKeyGenerator, Func<DataDimensionKey, StructureDimensionKey>? keyGenerator = null, Func<GridLength, GridLength>? sizeResolver = null)
	{
		var dataKeys = ImmutableArray.CreateBuilder<DataDimensionKey>(rowInsertions.Length);
		var rowInsertionIndices = ImmutableArray.CreateBuilder<int>(rowInsertions.Length);
		for (var i = 0; i < rowInsertions.Length; ++i)
		{
			var rowInsertionIndex = _snapshot.AllRows.FindIndex(x => x.StructureKey == rowInsertions[i]);
			rowInsertionIndices.Add(rowInsertionIndex);
			// One fresh data key is generated per anchor row.
			dataKeys.Add(dataKeyGenerator.GetNext());
		}
		return WithInsertedRows(rowInsertionIndices.MoveToImmutable(), isAfter, dataKeys.MoveToImmutable(), keyGenerator, sizeResolver);
	}

	IStructuredTabluarData IStructuredTabluarData.WithRemovedColumns(params ImmutableArray<int> columnIndices) => WithRemovedColumns(columnIndices);
	public TableObjectTabular WithRemovedColumns(params ImmutableArray<int> columnIndices)
	{
		var structureKeysToRemove = ImmutableHashSet.CreateBuilder<StructureDimensionKey>();
		// Collects the derived structure keys of removed columns that come from external data.
		// These are handed to the snapshot with the deletion, because deleting the page data alone
		// cannot remove a column that still exists in the bound source.
		var dataKeysToCreate = ImmutableHashSet.CreateBuilder<StructureDimensionKey>();
		var pageObjDataKeysToRemove = ImmutableArray.CreateBuilder<DataDimensionKey>(columnIndices.Length);
		foreach (var index in columnIndices)
		{
			var column = _snapshot.AllColumns[index];
			structureKeysToRemove.Add(column.StructureKey);
			// Every removed column's data key is also dropped from the page data. The hash sets
			// collapse duplicate indices, but this array keeps them.
			pageObjDataKeysToRemove.Add(column.DataKey);
			if (GetColumnDataOrigin(column.DataKey) == DataOrigin.External)
			{
				// Uses the same deterministic derivation that HasColumnExclude uses, so a later
				// HasColumnExclude on this data key checks the key passed here.
				dataKeysToCreate.Add(Structure.GenerateDeterministicStructureKey(column.DataKey));
			}
		}
		var newSnapshot = _snapshot.DeleteColumns(structureKeysToRemove.ToImmutable(), dataKeysToCreate.ToImmutable());
		var data = _data.WithRemovedColumns(pageObjDataKeysToRemove.MoveToImmutable());
		return new TableObjectTabular(newSnapshot, data, _externalData, _kind, _localizationInfo);
	}

	public TableObjectTabular WithRemovedColumns(ImmutableArray<StructureDimensionKey> columnDeletions)
	{
		var columnDeletionIndices = ImmutableArray.CreateBuilder<int>(columnDeletions.Length);
		for (var i = 0; i < columnDeletions.Length; ++i)
		{
			// Structure keys are converted to current display indices before delegating, and each
			// key must exist in the snapshot.
			var columnDeletionIndex = _snapshot.AllColumns.FindIndex(x => x.StructureKey == columnDeletions[i]);
			columnDeletionIndices.Add(columnDeletionIndex);
		}
		return WithRemovedColumns(columnDeletionIndices.MoveToImmutable());
	}

	IStructuredTabluarData IStructuredTabluarData.WithRemovedRows(params ImmutableArray<int> rowIndices) => WithRemovedRows(rowIndices);
	public TableObjectTabular WithRemovedRows(params ImmutableArray<int> rowIndices)
	{
		var structureKeysToRemove = ImmutableHashSet.CreateBuilder<StructureDimensionKey>();
		var dataKeysToCreate = ImmutableHashSet.CreateBuilder<StructureDimensionKey>();
		var pageObjDataKeysToRemove = ImmutableArray.CreateBuilder<DataDimensionKey>(rowIndices.Length);
		foreach (var index in rowIndices)
		{
			var row = _snapshot.AllRows[index];
			structureKeysToRemove.Add(row.StructureKey);
			pageObjDataKeysToRemove.Add(row.DataKey);
			// External rows get a derived structure key passed to DeleteRows, and HasRowExclude
			// later looks up that same key; page-only rows are simply deleted.
			if (GetRowDataOrigin(row.DataKey) == DataOrigin.External)
			{
				dataKeysToCreate.Add(Structure.GenerateDeterministicStructureKey(row.DataKey));
			}
		}
		var newSnapshot = _snapshot.DeleteRows(structureKeysToRemove.ToImmutable(), dataKeysToCreate.ToImmutable());
		var data = _data.WithRemovedRows(pageObjDataKeysToRemove.MoveToImmutable());
		return new TableObjectTabular(newSnapshot, data, _externalData, _kind, _localizationInfo);
	}

	public TableObjectTabular WithRemovedRows(ImmutableArray<StructureDimensionKey> rowDeletions)
	{
		var rowDeletionIndices = ImmutableArray.CreateBuilder<int>(rowDeletions.Length);
		for (var i = 0; i < rowDeletions.Length; ++i)
		{
			var rowDeletionIndex = _snapshot.AllRows.FindIndex(x => x.StructureKey == rowDeletions[i]);
			rowDeletionIndices.Add(rowDeletionIndex);
		}
		return WithRemovedRows(rowDeletionIndices.MoveToImmutable());
	}

	public TableObjectTabular WithPageObjectDataDimensionsRemapped(KeyMap keyMap, IReadableData? newExternalData)
	{
		// When a new source is supplied, the page data is first cropped to its row and column
		// counts.
		var data = newExternalData is not null ? this.CropData(_data, newExternalData.Rows.Length, newExternalData.Columns.Length) : _data;

		// The snapshot is rebuilt from its baked structure against the current external data
		// layered with the possibly cropped page data, and only then are its keys remapped.
		var cd = _externalData ?? ExternalData.Empty;
		CompositeData2 pageObjectDataAndExternalData = new CompositeData2(cd, data);
		PipelineData externalDataPipeline = new PipelineData(pageObjectDataAndExternalData);
		var baked = _snapshot.Bake();
		var rebuilt = baked.ToSnapshot(externalDataPipeline, _kind, _localizationInfo);

		var remapped = rebuilt.RemapKeys(keyMap);

		// The result carries empty page data and the new external source. The cropped data is used
		// only to rebuild the snapshot and is not kept.
		var newData = EmbeddedOverridableData.Empty;

		return new TableObjectTabular(remapped, newData, newExternalData, _kind, _localizationInfo);
	}

	public IStructuredTabluarData WithRemovedPageObjectDataDimensions(EmbeddedOverridableData pageObjectData)
	{
		var columnDeletions = ImmutableArray.CreateBuilder<int>(pageObjectData.Columns.Length);
		foreach (var column in pageObjectData.Columns)
		{
			// Dimensions are matched by TabularKey against the page data's keys. Keys with no
			// displayed column are skipped.
			var i = Columns.FindIndex(x => x.TabularKey == column.Key);
			if (i >= 0) columnDeletions.Add(i);
		}
		var rowDeletions = ImmutableArray.CreateBuilder<int>(pageObjectData.Rows.Length);
		foreach (var row in pageObjectData.Rows)
		{
			var i = Rows.FindIndex(x => x.TabularKey == row.Key);
			if (i >= 0) rowDeletions.Add(i);
		}
		// Row indices are computed on this instance before the columns are removed; the column
		// removal runs first and the row removal is applied to its result.
		return WithRemovedColumns(columnDeletions.ToImmutable()).WithRemovedRows(rowDeletions.ToImmutable());
	}

	public bool HasRowExclude(DataDimensionKey dataKey)
	{
		// The data key is converted with the same deterministic derivation used when removing
		// external rows.
		var structureKey = Structure.GenerateDeterministicStructureKey(dataKey);
		return _snapshot.HasRowExclude(structureKey);
	}

	public bool HasColumnExclude(DataDimensionKey dataKey)
	{
		var structureKey = Structure.GenerateDeterministicStructureKey(dataKey);
		return _snapshot.HasColumnExclude(structureKey);
	}

	public bool HasExcludes() => _snapshot.ExcludeCount > 0;

	IStructuredTabluarData IStructuredTabluarData.ClearExcludes() => ClearExcludes();
	public TableObjectTabular ClearExcludes() => new(_snapshot.ClearExcludes(), _data, _externalData, _kind, _localizationInfo);

	IStructuredTabluarData IStructuredTabluarData.HideColumns(params ImmutableArray<int> columnIndices) => HideColumns(columnIndices);
	public TableObjectTabular HideColumns(params ImmutableArray<int> columnIndices)
	{
		// Display indices become structure keys, so hiding follows the dimension rather than its
		// position. Duplicate indices collapse in the set.
		var sks = ImmutableHashSet.CreateBuilder<StructureDimensionKey>();
		foreach (var i in columnIndices)
			sks.Add(_snapshot.AllColumns[i].StructureKey);
		return new TableObjectTabular(_snapshot.HideColumns(sks.ToImmutable()), _data, _externalData, _kind, _localizationInfo);
	}

	IStructuredTabluarData IStructuredTabluarData.HideRows(params ImmutableArray<int> rowIndices) => HideRows(rowIndices);
	public TableObjectTabular HideRows(params ImmutableArray<int> rowIndices)
	{
		var sks = ImmutableHashSet.CreateBuilder<StructureDimensionKey>();
		foreach (var i in rowIndices)
			sks.Add(_snapshot.AllRows[i].StructureKey);
		return new TableObjectTabular(_snapshot.HideRows(sks.ToImmutable()), _data, _externalData, _kind, _localizationInfo);
	}

	IStructuredTabluarData IStructuredTabluarData.UnhideColumns(params ImmutableArray<int> columnIndices) => UnhideColumns(columnIndices);
	public TableObjectTabular UnhideColumns(params ImmutableArray<int> columnIndices)
	{
		// Unhiding resolves indices the same way, so the indices must refer to current display
		// positions, which include hidden columns.
		var sks = ImmutableHashSet.CreateBuilder<StructureDimensionKey>();
		foreach (var i in columnIndices)
			sks.Add(_snapshot.AllColumns[i].StructureKey);
		return new TableObjectTabular(_snapshot.UnhideColumns(sks.ToImmutable()), _data, _externalData, _kind, _localizationInfo);
	}

	IStructuredTabluarData IStructuredTabluarData.UnhideRows(params ImmutableArray<int> rowIndices) => UnhideRows(rowIndices);
	public TableObjectTabular UnhideRows(params ImmutableArray<int> rowIndices)
	{
		var sks = ImmutableHashSet.CreateBuilder<StructureDimensionKey>();
		foreach (var i in rowIndices)
			sks.Add(_snapshot.AllRows[i].StructureKey);
		return new TableObjectTabular(_snapshot.UnhideRows(sks.ToImmutable()), _data, _externalData, _kind, _localizationInfo);
	}

	public TableObjectTabular SortByRows(DataDimensionKey dataKey, SortingDirection sortingDirection)
	{
		// Only the snapshot's order changes; the data key names the dimension whose values drive
		// the sort.
		return new TableObjectTabular(_snapshot.SortByRows(dataKey, sortingDirection), _data, _externalData, _kind, _localizationInfo);
	}

	public TableObjectTabular SortByColumns(DataDimensionKey dataKey, SortingDirection sortingDirection)
	{
		return new TableObjectTabular(_snapshot.SortByColumns(dataKey, sortingDirection), _data, _externalData, _kind, _localizationInfo);
	}

	/// <summary>Clears row sorting and restores default (unsorted) row positions.</summary>
	public TableObjectTabular WithRowSortReset()
	{
		// The reset receives the same layered view of external and page data that the constructors
		// use to build a snapshot.
		PipelineData externalDataPipeline = new PipelineData(new CompositeData2(_externalData ?? ExternalData.Empty, _data));
		return new TableObjectTabular(_snapshot.WithRowSortReset(externalDataPipeline), _data, _externalData, _kind, _localizationInfo);
	}

	/// <summary>Clears column sorting and restores default (unsorted) column positions.</summary>
	public TableObjectTabular WithColumnSortReset()
	{
		// Rebuilt from current state, so any page edits made since construction are part of the
		// data the reset sees.
		PipelineData externalDataPipeline = new PipelineData(new CompositeData2(_externalData ?? ExternalData.Empty, _data));
		return new TableObjectTabular(_snapshot.WithColumnSortReset(externalDataPipeline), _data, _externalData, _kind, _localizationInfo);
	}

	/// <summary>True when any row or column sorting definition is present.</summary>
	public bool HasSortingDefinition() => _snapshot.RowSortingDefinition is not null || _snapshot.ColumnSortingDefinition is not null;
}
