/*
 * Marks the bottom of a waterfall stack in one category as an interaction target. Equality and
 * IsSameAs use only the category key and accept only other bottom targets, and the hash is seeded
 * with 3 to keep it apart from the top and net targets. The serializer writes the key as member 0.
 */
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record WaterfallAtStackBottom(StructureDimensionKey CategoryKey) : IWaterfallInteractionTarget
{
    public bool Equals(IWaterfallInteractionTarget? other) =>
        other is WaterfallAtStackBottom point &&
        Equals(point);

    /// <summary>
    /// Ordering looks only at the category key, so the bottom, top and net targets of one category
    /// compare as 0 although they are unequal; null sorts first.
    /// </summary>
    public int CompareTo(IWaterfallInteractionTarget? other)
    {
        if (other == null)
            return 1;
        return CategoryKey.CompareTo(other.CategoryKey);
    }

    public bool IsSameAs(IWaterfallInteractionTarget other) =>
        other is WaterfallAtStackBottom point &&
        CategoryKey == point.CategoryKey;

    // Custom equality members.

    public override int GetHashCode() =>
        HashCode.Combine(3, CategoryKey.GetHashCode());

    public bool Equals(WaterfallAtStackBottom? other) =>
        other is not null && other.CategoryKey == CategoryKey;

    public sealed class Serializer : CompositeSerializer<WaterfallAtStackBottom>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<StructureDimensionKey>(0u, nameof(CategoryKey));
        }
    }
}
