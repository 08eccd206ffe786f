/*
 * Defines an external color pointer that names a theme base color by BaseIndex and a variation of
 * it by VariationIndex. Two pointers are equal only when both indexes match, and the serializer
 * registers both members.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Theming;

public readonly struct PageColorPointer : IExternalColorPointer
{
    public PageColorPointer(ThemeBaseIndex baseIndex, ThemeVariationIndex variationIndex)
    {
        BaseIndex = baseIndex;
        VariationIndex = variationIndex;
    }

    public ThemeBaseIndex BaseIndex { get; }

    public ThemeVariationIndex VariationIndex { get; }

    /// <summary>
    /// Every Equals overload and both operators end in the typed Equals, so all forms agree.
    /// </summary>
    public override bool Equals(object other)
    {
        if (other is PageColorPointer pointer)
        {
            return Equals(pointer);
        }

        return false;
    }

    public bool Equals(IColorPointer other)
    {
        if (other is PageColorPointer pointer)
        {
            return Equals(pointer);
        }

        return false;
    }

    public bool Equals(PageColorPointer other)
    {
        return other.BaseIndex == BaseIndex && other.VariationIndex == VariationIndex;
    }

    /// <summary>
    /// Combines the same two values that equality compares, so equal pointers hash alike.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine(BaseIndex, VariationIndex);
    }

    public static bool operator ==(PageColorPointer left, PageColorPointer right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(PageColorPointer left, PageColorPointer right)
    {
        return !(left == right);
    }

    public sealed class Serializer : CompositeSerializer<PageColorPointer>
    {
        protected override void Configure()
        {
            // Members are registered by property name, with id 0 for BaseIndex and id 1 for
            // VariationIndex.
            RegisterMember<ThemeBaseIndex>(0u, nameof(PageColorPointer.BaseIndex));
            RegisterMember<ThemeVariationIndex>(1u, nameof(PageColorPointer.VariationIndex));
        }
    }
}
