/*
 * An immutable pair of optional column and row keys that narrows which data a pointer resolves to,
 * compared by value.
 */
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class DataPointerConstraint : IEquatable<DataPointerConstraint>
{
	/// <summary>
	/// Each read builds a new instance, so two reads are equal by Equals but are not the same
	/// reference.
	/// </summary>
	public static DataPointerConstraint NoConstraint => new DataPointerConstraint(null, null);

	public DataPointerConstraint(DataDimensionKey? columnKey, DataDimensionKey? rowKey)
	{
		ColumnKey = columnKey;
		RowKey = rowKey;
	}

	public DataDimensionKey? ColumnKey { get; }

	public DataDimensionKey? RowKey { get; }

	public bool Equals(DataPointerConstraint? other)
	{
		// This == is reference equality, since the class declares no operator; it only
		// short-circuits the key comparison below.
		if (this == other)
		{
			return true;
		}
		else if (other == null)
		{
			return false;
		}

		return other.ColumnKey == ColumnKey
			   && other.RowKey == RowKey;
	}

	public override bool Equals(object? obj)
	{
		return obj is DataPointerConstraint other && Equals(other);
	}

	public override int GetHashCode()
	{
		int hashCode = -1985280560;
		hashCode = hashCode * -1521134295 + ColumnKey.GetHashCode();
		hashCode = hashCode * -1521134295 + RowKey.GetHashCode();
		return hashCode;
	}
}
