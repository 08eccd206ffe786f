/*
 * Appends the given data dimension keys to tabular data, either as new columns or as new rows, and
 * returns the resulting data. Resolve dispatches on the concrete data type to one of two
 * overloads. The two overloads share the same logic, one for CompositeData and one for
 * EmbeddedData.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Behavior
{
    public sealed class InsertDataKeysToDataProcess : IProcess<IData, IData>
    {
        private readonly ImmutableArray<DataDimensionKey> _dataKeys;
        private readonly DimensionDirection _direction;

        public InsertDataKeysToDataProcess(ImmutableArray<DataDimensionKey> dataKeys, DimensionDirection direction)
        {
            _dataKeys = dataKeys;
            _direction = direction;
        }

        /// <summary>
        /// The result is whatever WithAppendedRows or WithAppendedColumns returns. The input is
        /// passed in and not changed here.
        /// </summary>
        private static CompositeData InsertDataKeysCore(CompositeData data, ImmutableArray<DataDimensionKey> dataKeys, DimensionDirection direction)
        {
            // Only DimensionDirection.Column appends columns. Every other direction value appends
            // rows.
            if(direction != DimensionDirection.Column)
            {
                return data.WithAppendedRows(dataKeys);
            }
            else
            {
                return data.WithAppendedColumns(dataKeys);
            }
        }

        private static EmbeddedData InsertDataKeysCore(EmbeddedData data, ImmutableArray<DataDimensionKey> dataKeys, DimensionDirection direction)
        {
            if(direction != DimensionDirection.Column)
            {
                return data.WithAppendedRows(dataKeys);
            }
            else
            {
                return data.WithAppendedColumns(dataKeys);
            }
        }

        /// <summary>
        /// The matched data type also sets the returned type, so CompositeData in gives
        /// CompositeData out.
        /// </summary>
        public IData Resolve(IData input)
        {
            var dataKeys = _dataKeys;
            var direction = _direction;
            switch(input)
            {
                case CompositeData compositeData:
                    return InsertDataKeysCore(compositeData, dataKeys, direction);
                case EmbeddedData embeddedData:
                    return InsertDataKeysCore(embeddedData, dataKeys, direction);
                // Any IData type other than the two handled ones throws NotSupportedException
                // naming that type.
                default:
                    throw new NotSupportedException($"Unsupported data type: [{input.GetType()}]");
            }
        }
    }
}
