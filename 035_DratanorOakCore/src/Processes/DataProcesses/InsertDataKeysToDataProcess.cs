/*
 * Appends a fixed set of dimension keys to data. They become columns when the direction is Column
 * and rows for any other direction. Only composite and embedded data are handled, and each has its
 * own overload with the same switch, so the result keeps the input's concrete type.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes.DataProcesses;

public sealed class InsertDataKeysToDataProcess : IProcess<IData, IData>
{
    private readonly ImmutableArray<DataDimensionKey> _dataKeys;
    private readonly DimensionDirection _direction;

    public InsertDataKeysToDataProcess(ImmutableArray<DataDimensionKey> dataKeys, DimensionDirection direction)
    {
        _dataKeys = dataKeys;
        _direction = direction;
    }

    private static CompositeData InsertDataKeysCore(CompositeData data, ImmutableArray<DataDimensionKey> dataKeys, DimensionDirection direction)
    {
        return direction switch
        {
            DimensionDirection.Column => data.WithAppendedColumns(dataKeys),
            _ => data.WithAppendedRows(dataKeys)
        };
    }

    private static EmbeddedData InsertDataKeysCore(EmbeddedData data, ImmutableArray<DataDimensionKey> dataKeys, DimensionDirection direction)
    {
        return direction switch
        {
            DimensionDirection.Column => data.WithAppendedColumns(dataKeys),
            _ => data.WithAppendedRows(dataKeys)
        };
    }

    public IData Resolve(IData input)
    {
        // An empty key list returns the input instance untouched, so even unsupported data types
        // pass through here without throwing.
        if (_dataKeys.Length == 0)
        {
            return input;
        }

        var dataKeys = _dataKeys;
        var direction = _direction;

        // Any data type other than the two handled ones throws NotSupportedException, and the
        // message names the runtime type.
        return input switch
        {
            CompositeData compositeData => InsertDataKeysCore(compositeData, dataKeys, direction),
            EmbeddedData embeddedData => InsertDataKeysCore(embeddedData, dataKeys, direction),
            _ => throw new NotSupportedException($"Unsupported data type: [{input.GetType()}]")
        };
    }
}
