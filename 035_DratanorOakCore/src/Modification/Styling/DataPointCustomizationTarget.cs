/*
 * Identifies one data point, where a series meets a category, as a styling target and builds a
 * syntax-node selector from its series key and category key. Equality and hashing use both keys,
 * so two targets built from the same pair count as the same target in hash-based collections.
 * IsSubsetOf tells a caller whether this point is already covered by a broader target. The nested
 * Serializer stores the two keys and rebuilds the object without running the constructor.
 */
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using System;
using System.Collections.Generic;


namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class DataPointCustomizationTarget(
    SeriesKey seriesKey,
    StructureDimensionKey categoryKey
     ) : IStaticCustomizationTarget
{
    public StructureDimensionKey CategoryKey { get; } = categoryKey;

    public SeriesKey SeriesKey { get; } = seriesKey;

#region Equals / GetHashCode

    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (ReferenceEquals(other, this)) return true;

        if (other is null) return false;

        if (other is not DataPointCustomizationTarget o) return false;

        return CategoryKey.Equals(o.CategoryKey)
            && SeriesKey.Equals(o.SeriesKey);
    }

    public override bool Equals(object? obj)
    {
        if (obj == this) return true;

        if (obj is null) return false;

        if (obj is not IStaticCustomizationTarget a) return false;

        return Equals(a);
    }

    public override int GetHashCode()
    {
        var hashCode = 121063303;
        hashCode = hashCode * -1521134295 + EqualityComparer<StructureDimensionKey>.Default.GetHashCode(CategoryKey);
        hashCode = hashCode * -1521134295 + EqualityComparer<SeriesKey>.Default.GetHashCode(SeriesKey);
        return hashCode;
    }

#endregion

#region ISerializableStyleTarget

    /// <summary>
    /// The two sub-selectors are passed together to AllSelector: one is built from the series key
    /// and the other from the category key.
    /// </summary>
    public ISyntaxNodeSelector GetSelector()
        => new AllSelector(new SpesificSeriesSelector(SeriesKey), new DescendantOfCategorySelector(CategoryKey));

    /// <summary>
    /// The point is covered by the all-series target, by a series target with the same series key,
    /// or by a data point target with both keys equal; any other target type, such as a label
    /// target, yields false.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
        => target switch
        {
            AllSeriesCustomizationTarget => true,
            SeriesCustomizationTarget t => t.SeriesKey == SeriesKey,
            DataPointCustomizationTarget t => t.SeriesKey == SeriesKey && t.CategoryKey == CategoryKey,
            _ => false,
        };

#endregion

    /// <summary>
    /// Serializer for <see cref="DataPointCustomizationTarget"/>.
    /// Skips the constructor when deserializing.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<DataPointCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            // The numbers 0 and 1 tie the series key and the category key to their slots in
            // serialized form; because SkipConstructor is set, the properties are restored from
            // these members and not through the primary constructor.
            RegisterMember<SeriesKey>(0, nameof(DataPointCustomizationTarget.SeriesKey));
            RegisterMember<StructureDimensionKey>(1, nameof(DataPointCustomizationTarget.CategoryKey));
        }
    }
}
