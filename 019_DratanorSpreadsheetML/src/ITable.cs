/*
 * Read-only shape of a table: columns, rows, optional default sizes and expanded counts, and a
 * non-optional style ID.
 */
using System.Collections.Immutable;

namespace Dratanor.SpreadsheetML;

public interface ITable
{
    ImmutableArray<IColumn> Columns { get; }
    double? DefaultColumnWidth { get; }
    double? DefaultRowHeight { get; }
    int? ExpandedColumnCount { get; }
    int? ExpandedRowCount { get; }
    ImmutableArray<IRow> Rows { get; }
    string StyleID { get; }
}
