/*
 * Describes a level-difference placement tied to one structure dimension key. Equality and hashing
 * use only that key, so two instances for the same category compare and hash alike. The nested
 * serializer stores the key as member 0.
 */
#region Namespaces

using System;
using Dratanor.Library;
using Dratanor.Oak.Core.Tables;

#endregion

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class AfterCategoryLevelDifferencePlacement
		: ILevelDifferencePlacement,
			IEquatable<ILevelDifferencePlacement>,
			IEquatable<AfterCategoryLevelDifferencePlacement>
{
	public AfterCategoryLevelDifferencePlacement(StructureDimensionKey category)
	{
		Category = category;
	}

	public StructureDimensionKey Category { get; }

	public bool Equals(AfterCategoryLevelDifferencePlacement other)
	{
		if (ReferenceEquals(this, other))
			return true;
		if (other is null)
			return false;
		return Category == other.Category;
	}

	public bool Equals(ILevelDifferencePlacement other)
	{
		// Null or any other placement type compares unequal.
		return other is AfterCategoryLevelDifferencePlacement p && Equals(p);
	}

	public override bool Equals(object other)
	{
		return other is AfterCategoryLevelDifferencePlacement p && Equals(p);
	}

	public override int GetHashCode()
	{
		return Category.GetHashCode();
	}

	public sealed class Serializer
			: Dratanor.Serialization.Composites.CompositeSerializer<AfterCategoryLevelDifferencePlacement>
	{
		protected override void Configure()
		{
			// On read, Category is filled from member 0 without running the constructor.
			SkipConstructor = true;
			RegisterMember<StructureDimensionKey>(0, nameof(Category));
		}
	}
}
