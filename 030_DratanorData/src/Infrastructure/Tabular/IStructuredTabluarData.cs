/*
 * Extends plain tabular data with structure: the data origin per row, column or cell, edit and
 * sort checks, per-dimension metadata, and operations that add, insert, remove, hide and unhide
 * rows and columns. Every change returns an IStructuredTabluarData, so callers continue from the
 * returned value. Removal, hiding and cell queries address dimensions by position, while added
 * dimensions are identified by DataDimensionKey values.
 */
using System.Collections.Immutable;

namespace Dratanor.Data.Infrastructure.Tabular;

public interface IStructuredTabluarData : ITabularData {
  bool HasSortingDefinition();

  bool IsCellEdited(int rowIndex, int columnIndex);

  DataOrigin GetColumnDataOrigin(DataDimensionKey dataDimensionKey);
  DataOrigin GetRowDataOrigin(DataDimensionKey dataDimensionKey);
  DataOrigin GetDataOriginExcludingOverrides(int rowIndex, int columnIndex);

  DimensionMeta GetColumnMeta(int columnIndex);
  DimensionMeta GetRowMeta(int rowIndex);

  IStructuredTabluarData WithAppendedColumns(params ImmutableArray<DataDimensionKey> dataKeys);
  IStructuredTabluarData WithAppendedRows(params ImmutableArray<DataDimensionKey> dataKeys);

  /// <summary>
  /// Insertion takes position indices together with keys, and isAfter chooses which side of each
  /// index receives the new dimension.
  /// </summary>
  IStructuredTabluarData WithInsertedColumns(ImmutableArray<int> columnInsertionIndices, bool isAfter, ImmutableArray<DataDimensionKey> dataKeys);
  IStructuredTabluarData WithInsertedRows(ImmutableArray<int> rowInsertionIndices, bool isAfter, ImmutableArray<DataDimensionKey> dataKeys);
  IStructuredTabluarData WithRemovedColumns(params ImmutableArray<int> columnIndices);
  IStructuredTabluarData WithRemovedRows(params ImmutableArray<int> rowIndices);
  IStructuredTabluarData WithRemovedPageObjectDataDimensions(EmbeddedOverridableData pageObjectData);

  IStructuredTabluarData ClearExcludes();
  bool HasExcludes();
  IStructuredTabluarData HideColumns(params ImmutableArray<int> columnIndices);
  IStructuredTabluarData HideRows(params ImmutableArray<int> rowIndices);
  IStructuredTabluarData UnhideColumns(params ImmutableArray<int> columnIndices);
  IStructuredTabluarData UnhideRows(params ImmutableArray<int> rowIndices);
}
