/*
 * Wraps a readable data source as pipeline data, passing column, row and cell lookups through to
 * it and adding two comparisons: ordinary equality and data equality.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Data.Infrastructure
{
    public sealed class PipelineData
        : IDataEquatable<PipelineData>
    {
        /// <summary>
        /// Shared instance that wraps EmptyData.Instance.
        /// </summary>
        public static readonly PipelineData Empty = new(EmptyData.Instance);

        private readonly IReadableData _data;

        public PipelineData(IReadableData data)
        {
            _data = data;
        }

        public ImmutableArray<DataDimensionDefinition> Columns => _data.Columns;

        public ImmutableArray<DataDimensionDefinition> Rows => _data.Rows;

        public ContentCell GetCell(CellDataKey key) => _data.GetCell(key);

        /// <summary>
        /// Hashes only the column keys and then the row keys, in order. Cell content takes no part,
        /// so two sources with the same layout but different cells share a hash.
        /// </summary>
        public override int GetHashCode()
        {
            var builder = new HashCode();
            builder.AddRange(Columns.Select(x => x.Key));
            builder.AddRange(Rows.Select(x => x.Key));

            return builder.ToHashCode();
        }

        public bool Equals(PipelineData? other)
        {
            if (ReferenceEquals(this, other))
                return true;

            if (other is null)
                return false;

            // Equal only when the column and row definitions match in order and the wrapped
            // sources are equal themselves.
            return other.Columns.SequenceEqual(Columns) &&
                other.Rows.SequenceEqual(Rows) &&
                other._data.Equals(_data);
        }

        public override bool Equals(object? obj) => Equals(obj as PipelineData);

        public bool IsDataEqual(PipelineData? other)
        {
            if (ReferenceEquals(this, other))
                return true;

            if (other is null)
                return false;

            // Same shape as Equals, but each part uses the data-equality comparison instead of
            // ordinary equality.
            return other.Columns.IsSequenceDataEqual(Columns) &&
                other.Rows.IsSequenceDataEqual(Rows) &&
                other._data.IsDataEqual(_data);
        }
    }
}
