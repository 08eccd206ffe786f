using System;

using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	/// <summary>
	/// Represents a named reference to a location in the external data
	/// </summary>
	public sealed class SpecificDataPointer : IDataPointer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SpecificDataPointer"/> class.
		/// </summary>
		/// <param name="dataKey">The unique external data key</param>
		public SpecificDataPointer(CellDataKey dataKey)
		{
			DataKey = dataKey;
		}

		public CellDataKey DataKey { get; }

		/// <summary>
		/// Equality by DataKey, so two pointers built separately for the same cell compare equal;
		/// GetHashCode follows the same key.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is SpecificDataPointer other)
			{
				return DataKey.Equals(other.DataKey);
			}

			return false;
		}

		public Maybe<ITextContent> GetData(ISyntaxAmbientContext ambientContext)
		{
			// The lookup goes through the ambient context, so the same pointer can yield different
			// content under different contexts.
			var textContent = ambientContext.ResolveExternalReference<CellDataKey, ITextContent>(DataKey);

			return new Maybe<ITextContent>(textContent);
		}

		public override int GetHashCode() => DataKey.GetHashCode();

		/// <summary>
		/// Each key in the constraint replaces the matching part of DataKey, and a null key keeps
		/// the current one; for example a constraint with only RowKey set keeps this column and
		/// moves to that row.
		/// </summary>
		public Maybe<IDataPointer> Resolve(ISyntaxNodePath path, DataPointerConstraint constraint)
		{
			// With no keys constrained the same instance is returned rather than a copy.
			if (constraint.ColumnKey == null && constraint.RowKey == null)
			{
				return this;
			}

			var columnKey = constraint.ColumnKey ?? DataKey.ColumnKey;
			var rowKey = constraint.RowKey ?? DataKey.RowKey;

			var key = new CellDataKey(columnKey, rowKey);
			var dataRef = new SpecificDataPointer(key);

			return dataRef;
		}
	}
}
