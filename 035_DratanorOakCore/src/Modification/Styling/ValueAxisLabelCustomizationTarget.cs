/*
 * Targets the labels of one value axis, identified by ValueAxisKey. Equality, the hash, the
 * ValueAxisLabelSelector and the subset test use only that key, and the nested Serializer stores
 * it.
 */
namespace Dratanor.Oak.Core.Modification.Styling;

using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

public sealed class ValueAxisLabelCustomizationTarget(Modifiers.ValueAxisKey valueAxisKey) : IStaticCustomizationTarget
{
    public Modifiers.ValueAxisKey ValueAxisKey { get; } = valueAxisKey;

    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (ReferenceEquals(other, this)) return true;
        if (other == null) return false;
        // A SingleValueAxisCustomizationTarget with the same key is not equal here, because only
        // this class passes the check.
        if (other is not ValueAxisLabelCustomizationTarget casted) return false;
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
    /// The default equality comparer's hash of the key plus a fixed offset stays consistent with
    /// Equals, which compares the same key.
    /// </summary>
    public override int GetHashCode() => -558930714 + EqualityComparer<Modifiers.ValueAxisKey>.Default.GetHashCode(ValueAxisKey);

    public ISyntaxNodeSelector GetSelector() => new ValueAxisLabelSelector(ValueAxisKey);

    /// <summary>
    /// All value axis label targets cover this one, and a same-class target covers it only with the
    /// same key. Other wide targets, such as all labels, return false here.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target) => target switch
    {
        AllValueAxisLabelCustomizationTarget => true,
        ValueAxisLabelCustomizationTarget casted => casted.ValueAxisKey == ValueAxisKey,
        _ => false,
    };
    public sealed class Serializer : CompositeSerializer<ValueAxisLabelCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<Modifiers.ValueAxisKey>(0, "ValueAxisKey");
        }
    }
}
