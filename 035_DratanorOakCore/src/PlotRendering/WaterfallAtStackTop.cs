/*
 * Marks the top of a waterfall stack in one category as an interaction target. Equality and
 * IsSameAs use only the category key and accept only other top targets, and the hash is seeded
 * with 1. The serializer stores the key as member 0.
 */
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record WaterfallAtStackTop(StructureDimensionKey CategoryKey) : IWaterfallInteractionTarget
{
    public bool Equals(IWaterfallInteractionTarget? other) =>
        other is WaterfallAtStackTop point &&
        Equals(point);

    /// <summary>
    /// Compares only the category key with targets of any kind, so a net or bottom target of the
    /// same category returns 0; null sorts before this target.
    /// </summary>
    public int CompareTo(IWaterfallInteractionTarget? other)
    {
        if (other == null)
            return 1;
        return CategoryKey.CompareTo(other.CategoryKey);
    }

    public bool IsSameAs(IWaterfallInteractionTarget other) =>
        other is WaterfallAtStackTop point &&
        CategoryKey == point.CategoryKey;

    // Custom equality members.

    public override int GetHashCode() =>
        HashCode.Combine(1, CategoryKey.GetHashCode());

    /// <summary>
    /// Used by the interface overload of Equals as well, so the record's value equality rests on
    /// the key alone.
    /// </summary>
    public bool Equals(WaterfallAtStackTop? other) =>
        other is not null && other.CategoryKey == CategoryKey;

    public sealed class Serializer : CompositeSerializer<WaterfallAtStackTop>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<StructureDimensionKey>(0u, nameof(CategoryKey));
        }
    }
}
