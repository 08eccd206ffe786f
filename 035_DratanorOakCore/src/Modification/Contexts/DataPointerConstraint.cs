/*
 * Holds optional column and row keys that narrow what a data pointer resolves. A null key leaves
 * that dimension unconstrained.
 */
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class DataPointerConstraint
	{
		public DataPointerConstraint(DataDimensionKey? columnKey, DataDimensionKey? rowKey)
		{
			ColumnKey = columnKey;
			RowKey = rowKey;
		}

		public static DataPointerConstraint NoConstraint => new DataPointerConstraint(null, null);

		public DataDimensionKey? ColumnKey { get; }
		public DataDimensionKey? RowKey { get; }
	}
}
