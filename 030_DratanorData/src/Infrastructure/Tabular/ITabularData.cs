/*
 * A position-based grid with counts, an edit count, dimensions and cell access; cell methods take
 * the row before the column.
 */
using System.Collections.Generic;

namespace Dratanor.Data.Infrastructure.Tabular;

public interface ITabularData {
  int ColumnCount { get; }
  int RowCount { get; }

  int EditCount { get; }

  IEnumerable<ITabularDataDimension> Columns { get; }
  IEnumerable<ITabularDataDimension> Rows { get; }

  ITabularData SetCell(int rowIndex, int columnIndex, ContentCell cell);
  ITabularData ClearCell(int rowIndex, int columnIndex);
  ContentCell GetCell(int rowIndex, int columnIndex);
  /// <summary>
  /// The bool result reports success, and the external row and column come back through the out
  /// parameters.
  /// </summary>
  bool GetExternalReferenceForCell(
    int rowIndex,
    int columnIndex,
    out int extRow,
    out int extColumn
  );
}
