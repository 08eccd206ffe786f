/*
 * Targets one value axis, chosen by its ValueAxisKey, for styling. The key alone drives equality,
 * the hash, the ValueAxisSelector built by GetSelector and the subset test. The nested Serializer
 * stores just that key.
 */
namespace Dratanor.Oak.Core.Modification.Styling;

using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

public sealed class SingleValueAxisCustomizationTarget : IStaticCustomizationTarget
{
    public SingleValueAxisCustomizationTarget(Modifiers.ValueAxisKey valueAxisKey)
    {
        this.ValueAxisKey = valueAxisKey;
    }

    public Modifiers.ValueAxisKey ValueAxisKey { get; }

    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (ReferenceEquals(other, this)) return true;
        if (other == null) return false;
        // Only the same class passes, so no other target kind is equal to this one, even one built
        // from the same axis key.
        if (other is not SingleValueAxisCustomizationTarget casted) return false;
        return ValueAxisKey.Equals(casted.ValueAxisKey);
    }

    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(obj, this)) return true;
        if (obj == null) return false;
        if (obj is not IStaticCustomizationTarget casted) return false;
        return Equals(casted);
    }

    /// <summary>
    /// A fixed offset is added to the key's hash, so equal keys give equal hashes, as Equals
    /// requires.
    /// </summary>
    public override int GetHashCode() => -558930714 + ValueAxisKey.GetHashCode();

    public ISyntaxNodeSelector GetSelector() => new ValueAxisSelector(ValueAxisKey);

    /// <summary>
    /// A target for all value axes covers this one, and another single value axis target covers it
    /// only with the same key, so a target counts as a subset of itself. Everything else returns
    /// false.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target) => target switch
    {
        AllValueAxisCustomizationTarget => true,
        SingleValueAxisCustomizationTarget single => single.ValueAxisKey == ValueAxisKey,
        _ => false,
    };
    public sealed class Serializer : CompositeSerializer<SingleValueAxisCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<Modifiers.ValueAxisKey>(0, "ValueAxisKey");
        }
    }
}
