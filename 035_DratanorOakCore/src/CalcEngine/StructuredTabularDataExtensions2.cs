/*
 * Grows or inserts rows and columns in an immutable tabular structure, drawing one fresh key from
 * the generator for each new row or column. The keys are then handed to the structure's own append
 * or insert methods, and the resulting structure is returned. EnsureSize takes row keys before
 * column keys, so the order in which keys are generated follows that sequence.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Tabular;
using Dratanor.Oak.Core.Cloning;
namespace Dratanor.Oak.Core.CalcEngine;

public static class StructuredTabularDataExtensions2
{
    public static IStructuredTabluarData EnsureSize(
        this IStructuredTabluarData data,
        int minRows,
        int minColumns,
        IUniqueKeyGenerator<DataDimensionKey> dataKeyGenerator)
    {
        var result = data;

        // Sizes are only ever raised, never reduced. For example, RowCount 3 with minRows 5
        // appends two rows carrying two new keys.
        if (minRows > data.RowCount)
        {
            var count = minRows - data.RowCount;
            // The capacity equals count, because MoveToImmutable throws unless the builder is
            // exactly full.
            var builder = ImmutableArray.CreateBuilder<DataDimensionKey>(count);
            for (var i = 0; i < count; i++)
            {
                builder.Add(dataKeyGenerator.GetNext());
            }

            result = result.WithAppendedRows(builder.MoveToImmutable());
        }

        // The check uses the input's column count, not the count of the intermediate result.
        if (minColumns > data.ColumnCount)
        {
            var count = minColumns - data.ColumnCount;
            var builder = ImmutableArray.CreateBuilder<DataDimensionKey>(count);
            for (var i = 0; i < count; i++)
            {
                builder.Add(dataKeyGenerator.GetNext());
            }

            result = result.WithAppendedColumns(builder.MoveToImmutable());
        }

        return result;
    }

    public static IStructuredTabluarData WithInsertedColumns(
        this IStructuredTabluarData tabluar,
        ImmutableArray<int> columnInsertionIndices,
        bool isAfter,
        IUniqueKeyGenerator<DataDimensionKey> dataKeyGenerator)
    {
        // One key is made per insertion index, so a repeated index still consumes its own key.
        var builder = ImmutableArray.CreateBuilder<DataDimensionKey>(columnInsertionIndices.Length);
        for (var i = 0; i < columnInsertionIndices.Length; i++)
        {
            builder.Add(dataKeyGenerator.GetNext());
        }

        // This forwards to the overload that accepts the generated keys.
        return tabluar.WithInsertedColumns(columnInsertionIndices, isAfter, builder.MoveToImmutable());
    }

    public static IStructuredTabluarData WithInsertedRows(
        this IStructuredTabluarData tabluar,
        ImmutableArray<int> rowInsertionIndices,
        bool isAfter,
        IUniqueKeyGenerator<DataDimensionKey> dataKeyGenerator)
    {
        // This mirrors the column version: the builder must be filled to its capacity before
        // MoveToImmutable.
        var builder = ImmutableArray.CreateBuilder<DataDimensionKey>(rowInsertionIndices.Length);
        for (var i = 0; i < rowInsertionIndices.Length; i++)
        {
            builder.Add(dataKeyGenerator.GetNext());
        }

        return tabluar.WithInsertedRows(rowInsertionIndices, isAfter, builder.MoveToImmutable());
    }
}
