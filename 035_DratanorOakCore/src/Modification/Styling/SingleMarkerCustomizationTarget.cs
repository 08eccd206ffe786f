/*
 * Identifies the plot marker of one series in one category as a styling target, so that a
 * customization can be keyed, compared and matched against chart syntax nodes. Equality and the
 * hash both use the series key and the category key, so two separately built targets with the same
 * keys count as one. GetSelector turns the keys into a node selector. IsSubsetOf lets a broader
 * marker target cover this one, and the nested Serializer registers the two keys by index and
 * name.
 */
namespace Dratanor.Oak.Core.Modification.Styling;

using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

public sealed class SingleMarkerCustomizationTarget(SeriesKey seriesKey, StructureDimensionKey categoryKey) : IStaticCustomizationTarget
{
    public StructureDimensionKey CategoryKey { get; } = categoryKey;

    public SeriesKey SeriesKey { get; } = seriesKey;

    /// <summary>
    /// Only another SingleMarkerCustomizationTarget can be equal. The category key is compared
    /// first, and the series key decides the rest.
    /// </summary>
    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (ReferenceEquals(other, this)) return true;
        if (other == null) return false;
        if (other is not SingleMarkerCustomizationTarget sp) return false;
        if (!CategoryKey.Equals(sp.CategoryKey)) return false;
        return SeriesKey.Equals(sp.SeriesKey);
    }

    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(obj, this)) return true;
        if (obj == null) return false;
        // Any other target kind goes to the typed Equals, which returns false for it, so both
        // overloads give the same answer.
        if (obj is not IStaticCustomizationTarget casted) return false;
        return Equals(casted);
    }

    public override int GetHashCode()
    {
        unchecked
        {
            var hashCode = 121063303;
            // Each field is folded in by multiply-and-add inside unchecked, so overflow wraps
            // instead of throwing. The field order changes the result, and the fields are the same
            // two that Equals compares.
            hashCode = hashCode * -1521134295 + EqualityComparer<StructureDimensionKey>.Default.GetHashCode(CategoryKey);
            hashCode = hashCode * -1521134295 + EqualityComparer<SeriesKey>.Default.GetHashCode(SeriesKey);
            return hashCode;
        }
    }

    /// <summary>
    /// A single AllSelector joins three conditions: the PlotMarkerGraphicsAnnotation type, descent
    /// from this series' node and descent from this category.
    /// </summary>
    public ISyntaxNodeSelector GetSelector() =>
        new AllSelector(
        [
            new AnnotationTypeSelector<PlotMarkerGraphicsAnnotation>(),
            new DescendantsOfSelector(new SpesificSeriesSelector(SeriesKey)),
            new DescendantOfCategorySelector(CategoryKey)
        ]);

    /// <summary>
    /// A target for all series markers always covers this one. A per-series marker target covers it
    /// when the series matches, and another single marker target covers it only when both keys
    /// match. Any other kind returns false.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        if (target is AllSeriesMarkerCustomizationTarget)
        {
            return true;
        }
        if (target is SeriesMarkerCustomizationTarget sm)
        {
            return sm.SeriesKey == SeriesKey;
        }
        if (target is SingleMarkerCustomizationTarget sm2)
        {
            return sm2.SeriesKey == SeriesKey && sm2.CategoryKey == CategoryKey;
        }
        return false;
    }
    public sealed class Serializer : CompositeSerializer<SingleMarkerCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            // SeriesKey is registered as member 0 and CategoryKey as member 1; these numbers and
            // names tie the properties to their stored form.
            RegisterMember<SeriesKey>(0, "SeriesKey");
            RegisterMember<StructureDimensionKey>(1, "CategoryKey");
        }
    }
}
