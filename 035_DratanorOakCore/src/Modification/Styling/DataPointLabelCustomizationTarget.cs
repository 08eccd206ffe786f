/*
 * Identifies the label of one data point, given by series, category and label type, as a styling
 * target. Equality and hashing use all three values, so labels of the same point that differ only
 * in type are separate targets. GetSelector narrows the label type by series and by category, and
 * IsSubsetOf checks whether a broader label target already covers this label, recursing into
 * composites. The nested Serializer stores the three values and, on migration, supplies a default
 * label type.
 */
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Dratanor.Oak.Core.Modification.Styling;


public sealed class DataPointLabelCustomizationTarget(
    SeriesKey seriesKey,
    StructureDimensionKey categoryKey,
    SeriesLabelType type
    ) : IStaticCustomizationTarget
{
    public StructureDimensionKey CategoryKey { get; } = categoryKey;

    public SeriesKey SeriesKey { get; } = seriesKey;

    public SeriesLabelType Type { get; } = type;

#region Equals / GetHashCode

    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (ReferenceEquals(other, this)) return true;

        if (other is null) return false;

        if (other is not DataPointLabelCustomizationTarget o) return false;

        return CategoryKey.Equals(o.CategoryKey)
            && SeriesKey.Equals(o.SeriesKey)
            && Type == o.Type;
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
        hashCode = hashCode * -1521134295 + EqualityComparer<SeriesLabelType>.Default.GetHashCode(Type);
        return hashCode;
    }

#endregion

#region ISerializableStyleTarget

    /// <summary>
    /// AllSelector receives three parts: a selector for the label type, descendants of the selector
    /// for the given series, and a selector built from the category key.
    /// </summary>
    public ISyntaxNodeSelector GetSelector()
        => new AllSelector(
            new SeriesLabelTypeSelector(Type),
            new DescendantsOfSelector(new SpesificSeriesSelector(SeriesKey)),
            new DescendantOfCategorySelector(CategoryKey)
            );

    /// <summary>
    /// Label targets for all labels or for all series labels always cover this one; series-level
    /// and type-level targets must match on the keys they hold, and a data point label target must
    /// match on series, category and type.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
        => target switch
        {
            AllLabelsCustomizationTarget => true,
            AllSeriesLabelCustomizationTarget => true,
            SeriesLabelCustomizationTarget t
                => t.SeriesKey == SeriesKey && t.Type == Type,
            DataPointLabelCustomizationTarget t
                => t.SeriesKey == SeriesKey && t.CategoryKey == CategoryKey && t.Type == Type,
            SeriesLabelOfTypeCustomizationTarget t
                => t.Type == Type,
            CompositeCustomizationTarget t
                => t.Targets.All(x => IsSubsetOf(x)),
            _ => false
        };

#endregion

    /// <summary>
    /// Serializer for <see cref="DataPointLabelCustomizationTarget"/>.
    /// Skips the constructor when deserializing.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<DataPointLabelCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<SeriesKey>(0, nameof(DataPointLabelCustomizationTarget.SeriesKey));
            RegisterMember<StructureDimensionKey>(1, nameof(DataPointLabelCustomizationTarget.CategoryKey));
            RegisterMember<SeriesLabelType>(2, nameof(DataPointLabelCustomizationTarget.Type));
        }

        /// <summary>
        /// During migration member 2, the label type, takes SeriesLabelType.Default as its value.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            message.SetMigrationDefaultValue(2, SeriesLabelType.Default);
        }
    }
}
