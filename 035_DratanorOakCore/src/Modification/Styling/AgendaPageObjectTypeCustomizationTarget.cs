/*
 * Restricts an inner target to one kind of agenda page object: the table of content when
 * IsTableOfContent is true, and chapters otherwise. GetSelector joins a selector for that kind
 * with the inner target's own selector in an AllSelector. Equality and IsSubsetOf both require the
 * same kind and then defer to the inner target. The Serializer writes the flag and the inner
 * target, which is itself stored as an IStaticCustomizationTarget.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AgendaPageObjectTypeCustomizationTarget : IStaticCustomizationTarget, IEquatable<IStaticCustomizationTarget>
{
    // -------------------------------------------------------------------------------------------------------------
    public sealed class Serializer : CompositeSerializer<AgendaPageObjectTypeCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<bool>(0, nameof(IsTableOfContent));
            RegisterMember<IStaticCustomizationTarget>(1, nameof(Inner));
        }
    }

    public static AgendaPageObjectTypeCustomizationTarget Chapter(IStaticCustomizationTarget inner) => new(false, inner);

    public static AgendaPageObjectTypeCustomizationTarget TableOfContent(IStaticCustomizationTarget inner) => new(true, inner);

    public AgendaPageObjectTypeCustomizationTarget(bool isTableOfContent, IStaticCustomizationTarget inner)
    {
        IsTableOfContent = isTableOfContent;
        Inner = inner;
    }

    public IStaticCustomizationTarget Inner { get; }
    public bool IsTableOfContent { get; }

    public bool Equals(AgendaPageObjectTypeCustomizationTarget other)
    {
        // Inner equality is decided by the inner target's own Equals, so two wrappers are equal
        // only when their inner targets are.
        return IsTableOfContent == other.IsTableOfContent && Inner.Equals(other.Inner);
    }

    public bool Equals(IStaticCustomizationTarget other)
    {
        return other is AgendaPageObjectTypeCustomizationTarget t && Equals(t);
    }

    public override bool Equals(object? other)
    {
        return other is AgendaPageObjectTypeCustomizationTarget t && Equals(t);
    }

    public override int GetHashCode()
    {
        // This constant is shared by every instance; Equals does the actual comparison.
        return 78461;
    }

    public ISyntaxNodeSelector GetSelector()
    {
        return new AllSelector(new AgendaPageObjectTypeSelector(IsTableOfContent), Inner.GetSelector());
    }

    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        if (target is not AgendaPageObjectTypeCustomizationTarget t)
        {
            return false;
        }

        // A table-of-content target never lies within a chapter target, or the other way round,
        // whatever the inner targets are.
        if (IsTableOfContent != t.IsTableOfContent)
        {
            return false;
        }

        // For example, TableOfContent(Active) lies within TableOfContent(All), because
        // Active.IsSubsetOf(All) holds.
        return Inner.IsSubsetOf(t.Inner);
    }
}
