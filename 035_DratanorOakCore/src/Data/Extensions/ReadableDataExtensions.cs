/*
 * Copies every cell of a readable data set into an immutable raw grid indexed by column and then
 * row, keeping the original column and row definitions, and can strip formulas along the way.
 */
using System.Linq;

using Dratanor.Data;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Data.Extensions;

public static class ReadableDataExtensions
{
    public static RawData<ContentCell> ToRawData(this IReadableData readableData, bool clearFormulas = false)
    {
        RawData<ContentCell>.Builder builder = RawData<ContentCell>.CreateBuilder(readableData.Columns.Length, readableData.Rows.Length);

        foreach ((int cellXIndex, int cellYIndex, CellDataKey cellDataKey) in readableData.Columns.SelectMany((column, ci) => readableData.Rows.Select((row, ri) => (ci, ri, new CellDataKey(column.Key, row.Key)))))
        {
            ContentCell contentCell = readableData.GetCell(cellDataKey);

            // When clearFormulas is set, each cell keeps its content but its formula is replaced
            // with null.
            builder[cellXIndex, cellYIndex] = clearFormulas ? contentCell.WithFormula(null) : contentCell;
        }

        return builder.ToImmutable(readableData.Columns, readableData.Rows);
    }
}
