/*
 * Marks the net value of a waterfall stack in one category as an interaction target. Equality and
 * IsSameAs use only the category key and accept only other net targets, and the hash is seeded
 * with 2. The serializer stores the key as member 0.
 */
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record WaterfallAtStackNet(StructureDimensionKey CategoryKey) : IWaterfallInteractionTarget
{
    public bool IsSameAs(IWaterfallInteractionTarget other) =>
        other is WaterfallAtStackNet point &&
        CategoryKey == point.CategoryKey;

    /// <summary>
    /// A non-null target of any waterfall kind is ordered by its category key alone, so a result of
    /// 0 does not mean equal; null sorts before this target.
    /// </summary>
    public int CompareTo(IWaterfallInteractionTarget? other)
    {
        if (other == null)
            return 1;
        return CategoryKey.CompareTo(other.CategoryKey);
    }

    /// <summary>
    /// The interface overload forwards to the typed Equals, so a bottom or top target with the same
    /// key is unequal to this one.
    /// </summary>
    public bool Equals(IWaterfallInteractionTarget? other) =>
        other is WaterfallAtStackNet point &&
        Equals(point);

    // Custom equality members.

    public override int GetHashCode() =>
        HashCode.Combine(2, CategoryKey.GetHashCode());

    public bool Equals(WaterfallAtStackNet? other) =>
        other is not null && other.CategoryKey == CategoryKey;

    public sealed class Serializer : CompositeSerializer<WaterfallAtStackNet>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<StructureDimensionKey>(0u, nameof(CategoryKey));
        }
    }
}
