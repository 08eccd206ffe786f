/*
 * Read side of data: column and row definitions, cells looked up by a CellDataKey, and the origin
 * of each column or row found by its dimension key.
 */
using System.Collections.Immutable;

namespace Dratanor.Data.Infrastructure;

public interface IReadableData : IData, IDataEquatable<IData> {
  ImmutableArray<DataDimensionDefinition> Columns { get; }
  ImmutableArray<DataDimensionDefinition> Rows { get; }
  ContentCell GetCell(CellDataKey key);
  DataOrigin GetColumnDataOrigin(DataDimensionKey dataDimensionKey);
  DataOrigin GetRowDataOrigin(DataDimensionKey dataDimensionKey);
}
