/*
 * Targets every total label of one TotalLabelType across all categories. Equality and the hash
 * rest on Type alone, and GetSelector filters nodes by that type. IsSubsetOf places the target
 * under the all-labels and all-total-labels targets, and the nested Serializer stores the type.
 */
namespace Dratanor.Oak.Core.Modification.Styling;

using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

public sealed class TotalLabelTypeCustomizationTarget(TotalLabelType type) : IStaticCustomizationTarget
{
    public TotalLabelType Type { get; } = type;

    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (ReferenceEquals(other, this)) return true;
        if (other == null) return false;
        if (other is not TotalLabelTypeCustomizationTarget tlct) return false;
        return Type.Equals(tlct.Type);
    }

    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(obj, this)) return true;
        if (obj == null) return false;
        if (obj is not IStaticCustomizationTarget casted) return false;
        return Equals(casted);
    }

    /// <summary>
    /// A fixed offset is added to the type's hash, so equal types give equal hashes.
    /// </summary>
    public override int GetHashCode() => 2049151605 + Type.GetHashCode();

    public ISyntaxNodeSelector GetSelector() => new TotalLabelTypeSelector(Type);
    /// <summary>
    /// All labels and all total labels cover it outright, and a type target covers it only with the
    /// same Type. A category total label target gives false, because that target is narrower than
    /// one spanning every category.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target) => target switch
    {
        AllLabelsCustomizationTarget aclc => true,
        AllTotalLabelsCustomizationTarget atlc => true,
        TotalLabelTypeCustomizationTarget ttlct => ttlct.Type == Type,
        _ => false
    };
    public sealed class Serializer : CompositeSerializer<TotalLabelTypeCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<TotalLabelType>(0, "Type");
        }
    }
}
