/*
 * Grows an editable data set so it has at least the requested number of columns and rows. For each
 * dimension that falls short, it creates new unique dimension keys and inserts them through the
 * insert process, columns first and then rows. Each insert returns the data passed to the next
 * step.
 */
using System;
using System.Collections.Immutable;

using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Processes.DataProcesses;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Data.Extensions;

public static class DataExtensions
{
    public static IData EnsureSize(this IData data, int columnCount, int rowCount)
    {
        // Only data that is both readable and writable is accepted; any other data throws before
        // anything changes.
        if (data is not IReadWritableData readableData)
        {
            throw new InvalidOperationException("Data must be readable and writable");
        }

        if (columnCount >= readableData.Columns.Length)
        {
            int newColumnsNeeded = columnCount - readableData.Columns.Length;


            // The builder's capacity equals the exact number of keys the loop adds, which
            // MoveToImmutable requires. When the counts already match, the capacity is zero and an
            // empty insert runs. For example, 3 columns with columnCount 5 gives 2 new keys.
            ImmutableArray<DataDimensionKey>.Builder builder = ImmutableArray.CreateBuilder<DataDimensionKey>(newColumnsNeeded);
            for (int i = 0; i < newColumnsNeeded; i++)
            {
                builder.Add(DataDimensionKey.CreateUnique());
            }

            data = new InsertDataKeysToDataProcess(builder.MoveToImmutable(), DimensionDirection.Column).Resolve(data);
        }

        if (rowCount >= readableData.Rows.Length)
        {
            int newRowsNeeded = rowCount - readableData.Rows.Length;


            ImmutableArray<DataDimensionKey>.Builder builder = ImmutableArray.CreateBuilder<DataDimensionKey>(newRowsNeeded);
            for (int i = 0; i < newRowsNeeded; i++)
            {
                builder.Add(DataDimensionKey.CreateUnique());
            }

            data = new InsertDataKeysToDataProcess(builder.MoveToImmutable(), DimensionDirection.Row).Resolve(data);
        }

        return data;
    }
}
