/*
 * Targets the legend label of one series. Equality, hashing and the LegendSeriesSelector all rest
 * on SeriesKey, and IsSubsetOf places the target under the all-labels and legend-labels targets.
 * The nested Serializer stores only the series key.
 */
namespace Dratanor.Oak.Core.Modification.Styling;

using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

public sealed class SpecificLegendLabelCustomizationTarget(SeriesKey seriesKey) : IStaticCustomizationTarget
{
    public SeriesKey SeriesKey { get; } = seriesKey;

    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (ReferenceEquals(other, this)) return true;
        if (other == null) return false;
        if (other is not SpecificLegendLabelCustomizationTarget sp) return false;
        // The keys are compared with ==, so the equality operator of the key type decides the
        // result.
        return sp.SeriesKey == SeriesKey;
    }

    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(obj, this)) return true;
        if (obj == null) return false;
        if (obj is not IStaticCustomizationTarget casted) return false;
        return Equals(casted);
    }

    /// <summary>
    /// The key's own hash is used directly, so two targets for the same series hash alike.
    /// </summary>
    public override int GetHashCode() => SeriesKey.GetHashCode();

    public ISyntaxNodeSelector GetSelector() => new LegendSeriesSelector(SeriesKey);

    /// <summary>
    /// Any legend labels target covers this one whatever it holds. A specific legend label target
    /// covers it only for the same series, and all labels always covers it.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target) => target switch
    {
        AllLabelsCustomizationTarget => true,

        LegendLabelsCustomizationTarget sec => true,

        SpecificLegendLabelCustomizationTarget sec => sec.SeriesKey == SeriesKey,

        _ => false
    };
    public sealed class Serializer : CompositeSerializer<SpecificLegendLabelCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<SeriesKey>(0, "SeriesKey");
        }
    }
}
