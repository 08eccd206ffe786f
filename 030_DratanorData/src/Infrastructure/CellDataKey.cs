/*
 * A value key that locates a cell by a column dimension key and a row dimension key. It compares
 * by value on both parts so it can key cell dictionaries. The nested Serializer stores the column
 * key at index 0 and the row key at index 1.
 */
using Dratanor.Foundation;
using Dratanor.Serialization.Composites;
using System;
using System.Collections.Immutable;

namespace Dratanor.Data.Infrastructure
{
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplay, nq}")]
    public readonly struct CellDataKey : IEquatable<CellDataKey>
    {
        public sealed class Serializer : CompositeSerializer<CellDataKey>
        {
            protected override void Configure()
            {
                SkipConstructor = true;
                RegisterMember<DataDimensionKey>(0, "ColumnKey");
                RegisterMember<DataDimensionKey>(1, "RowKey");
            }
        }

        public CellDataKey(DataDimensionKey columnKey, DataDimensionKey rowKey)
        {
            ColumnKey = columnKey;
            RowKey = rowKey;
        }

        private string DebuggerDisplay => $"Colum key = {ColumnKey}, Row key = {RowKey}";

        public DataDimensionKey ColumnKey { get; }
        public DataDimensionKey RowKey { get; }

        /// <summary>
        /// Column keys are compared first, and row keys are compared only when the columns match,
        /// so both must be equal.
        /// </summary>
        public bool Equals(CellDataKey other)
        {
            if (ColumnKey.Equals(other.ColumnKey))
            {
                return RowKey.Equals(other.RowKey);
            }

            return false;
        }

        public override bool Equals(object? obj)
        {
            if (obj is CellDataKey other)
            {
                return Equals(other);
            }

            return false;
        }

        /// <summary>
        /// The hash combines the same two keys that Equals compares, so equal keys always hash
        /// alike.
        /// </summary>
        public override int GetHashCode()
            => HashCode.Combine(ColumnKey, RowKey);

        public static bool operator ==(CellDataKey a, CellDataKey b) => a.Equals(b);
        public static bool operator !=(CellDataKey a, CellDataKey b) => !a.Equals(b);
    }
}
