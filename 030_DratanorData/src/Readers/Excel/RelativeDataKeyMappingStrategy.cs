/*
 * Builds column and row definitions whose keys and names come from the position inside the read
 * span, never from where the span sits in the sheet. Each overload passes the span's count and a
 * naming function to Create, which pairs index i with a relative key, a name and the visibility
 * flag at i.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Helpers;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives;
using Dratanor.Data.Primitives.Excel;

namespace Dratanor.Data.Readers.Excel;

/// <summary>
/// Keys and names count from the start of the span: the first column read is column 1 ("A"),
/// wherever it stands in the worksheet, so data moved within a sheet keeps its keys.
/// </summary>
public sealed class RelativeDataKeyMappingStrategy : IDataKeyMappingStrategy
{
    /// <summary>
    /// Names count from 1, so index 0 is named by ExcelHelper for position 1; the span's start is
    /// never read.
    /// </summary>
    public ImmutableArray<DataDimensionDefinition> CreateColumnDefinitions(IColumnDimensionSpan columns, ImmutableArray<bool> visibility, XlReferenceStyle referenceStyle)
        => Create(columns.Count, DataDirection.Columns, visibility, i => ExcelHelper.GetColumnName(i + 1, referenceStyle));

    public ImmutableArray<DataDimensionDefinition> CreateColumnDefinitions(IColumnDimensionSpan columns, ImmutableArray<bool> visibility, ImmutableArray<string> columnNames)
        => Create(columns.Count, DataDirection.Columns, visibility, i => columnNames[i]);

    public ImmutableArray<DataDimensionDefinition> CreateRowDefinitions(IRowDimensionSpan rows, ImmutableArray<bool> visibility, XlReferenceStyle referenceStyle)
        => Create(rows.Count, DataDirection.Rows, visibility, i => ExcelHelper.GetRowName(i + 1, referenceStyle));

    public ImmutableArray<DataDimensionDefinition> CreateRowDefinitions(IRowDimensionSpan rows, ImmutableArray<bool> visibility, ImmutableArray<string> rowNames)
        => Create(rows.Count, DataDirection.Rows, visibility, i => rowNames[i]);

    /// <summary>
    /// The strategy holds no state, so any two instances map alike.
    /// </summary>
    public bool IsDataEqual(IDataKeyMappingStrategy other) => other is RelativeDataKeyMappingStrategy;

    /// <summary>
    /// visibility, and any name array, must hold at least count entries, or indexing them throws.
    /// </summary>
    private static ImmutableArray<DataDimensionDefinition> Create(int count, DataDirection direction, ImmutableArray<bool> visibility, Func<int, string> name)
        => Enumerable.Range(0, count)
            .Select(i => new DataDimensionDefinition(DataDimensionKey.CreateDataDimensionKey(i, direction, true), name(i), visibility[i]))
            .ToImmutableArray();
}
