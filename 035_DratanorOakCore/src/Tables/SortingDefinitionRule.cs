/*
 * Holds one immutable sort rule pairing a dimension key with a direction, compares rules by value,
 * and supplies a nested serializer that registers the two private fields by index and name.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Tables
{
	public sealed class SortingDefinitionRule : IDataEquatable<SortingDefinitionRule>
	{
		private readonly SortingDirection _sortDirection;
		private readonly DataDimensionKey _sortKey;
		public SortingDefinitionRule(DataDimensionKey sortKey, SortingDirection sortDirection)
		{
			_sortKey = sortKey;
			_sortDirection = sortDirection;
		}

		public bool IsDataEqual(SortingDefinitionRule other)
		{
			if(ReferenceEquals(this, other))
			{
				return true;
			}
			if(other == null)
			{
				return false;
			}
			// Rules are equal only when both key and direction match; the key's own == operator
			// decides key equality.
			return other._sortKey == _sortKey && other._sortDirection == _sortDirection;
		}

		public SortingDirection SortDirection => _sortDirection;
		public DataDimensionKey SortKey => _sortKey;

		/// <summary>
		/// Serializer for the SortingDefinitionRule class.
		/// </summary>
		public sealed class Serializer : CompositeSerializer<SortingDefinitionRule>
		{
			protected override void Configure()
			{
				SkipConstructor = true;
				// These strings must match the private field names, so renaming a field means
				// updating them here.
				RegisterMember<DataDimensionKey>(0, "_sortKey");
				RegisterMember<SortingDirection>(1, "_sortDirection");
			}
		}
	}
}
