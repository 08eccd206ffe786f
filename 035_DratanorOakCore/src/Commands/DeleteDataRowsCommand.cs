/*
 * Immutable command value carrying a data service key and the keys of rows to delete, shaped like
 * the column-deletion command and holding no logic.
 */
using System.Collections.Immutable;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Commands;

public sealed class DeleteDataRowsCommand
{
    public DeleteDataRowsCommand(DataServiceKey dataServiceKey, ImmutableArray<DataDimensionKey> keys)
    {
        DataServiceKey = dataServiceKey;
        Keys = keys;
    }

    public DataServiceKey DataServiceKey { get; }
    public ImmutableArray<DataDimensionKey> Keys { get; }
}
