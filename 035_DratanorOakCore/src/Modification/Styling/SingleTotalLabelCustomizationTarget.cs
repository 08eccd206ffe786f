/*
 * Names the total label of one total-label type within one category as a styling target. Equality
 * and hashing use both the category key and the type. GetSelector narrows nodes by label type and
 * by category, IsSubsetOf lists the broader label targets that contain it, and the nested
 * Serializer stores the type and the category key.
 */
namespace Dratanor.Oak.Core.Modification.Styling;

using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

public sealed class SingleTotalLabelCustomizationTarget(TotalLabelType type, StructureDimensionKey categoryKey) : IStaticCustomizationTarget
{
    public StructureDimensionKey CategoryKey { get; } = categoryKey;

    public TotalLabelType Type { get; } = type;

    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (ReferenceEquals(other, this)) return true;
        if (other == null) return false;
        // Other target kinds return false here, even when they might select the same nodes.
        if (other is not SingleTotalLabelCustomizationTarget sp) return false;
        if (!CategoryKey.Equals(sp.CategoryKey)) return false;
        return Type == sp.Type;
    }

    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(obj, this)) return true;
        if (obj == null) return false;
        if (obj is not IStaticCustomizationTarget casted) return false;
        return Equals(casted);
    }

    /// <summary>
    /// HashCode.Combine mixes the same two fields that Equals compares, so equal targets get equal
    /// hashes.
    /// </summary>
    public override int GetHashCode() =>
        HashCode.Combine(CategoryKey, Type);

    public ISyntaxNodeSelector GetSelector() =>
        new AllSelector(
        [
            new TotalLabelTypeSelector(Type),
            new DescendantOfCategorySelector(CategoryKey)
        ]);

    /// <summary>
    /// Coverage runs from broad to narrow. All labels and all total labels always cover it, a
    /// type-wide target needs the same Type, a category-wide total label target needs the same
    /// CategoryKey, and a single target needs both. Anything else gives false.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target) => target switch
    {
        AllLabelsCustomizationTarget => true,
        AllTotalLabelsCustomizationTarget => true,
        TotalLabelTypeCustomizationTarget ttlct => ttlct.Type == Type,
        CategoryTotalLabelCustomizationTarget ctl => ctl.CategoryKey == CategoryKey,
        SingleTotalLabelCustomizationTarget std => std.Type == Type && std.CategoryKey == CategoryKey,
        _ => false
    };
    public sealed class Serializer : CompositeSerializer<SingleTotalLabelCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            // Type is stored as member 0 and CategoryKey as member 1, the same order as the
            // constructor.
            RegisterMember<TotalLabelType>(0, "Type");
            RegisterMember<StructureDimensionKey>(1, "CategoryKey");
        }
    }
}
