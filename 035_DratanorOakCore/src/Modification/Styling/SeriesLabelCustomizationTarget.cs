/*
 * Targets the labels of one label type within one series, keyed by series key and label type. Its
 * selector intersects a label-type match with descent from the series node, and equality and
 * hashing combine both fields. Containment is granted by the all-labels and all-series-labels
 * targets, by a type-only label target with the same type, and by an equal target of this class.
 */
namespace Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Targets series labels
/// </summary>
public sealed class SeriesLabelCustomizationTarget : IStaticCustomizationTarget
{
    public sealed class Serializer : CompositeSerializer<SeriesLabelCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<SeriesKey>(0u, nameof(SeriesKey));
            // The type is member 1. Data written before it existed lacks this member and is filled
            // in by Migrate.
            RegisterMember<SeriesLabelType>(1u, nameof(Type));
        }

        /// <summary>
        /// When member 1 is absent it defaults to SeriesLabelType.Default, matching the
        /// one-argument constructor.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            // Migrate old documents with no type
            message.SetMigrationDefaultValue(1u, SeriesLabelType.Default);
        }
    }

    public SeriesLabelCustomizationTarget(SeriesKey seriesKey) : this(seriesKey, SeriesLabelType.Default)
    {
    }

    public SeriesLabelCustomizationTarget(SeriesKey seriesKey, SeriesLabelType type)
    {
        SeriesKey = seriesKey;
        Type = type;
    }

    public SeriesKey SeriesKey { get; }

    public SeriesLabelType Type { get; }

    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (other == this) return true;
        // The pattern also rejects null, so no separate null check is needed.
        if (other is not SeriesLabelCustomizationTarget { } castTarget) return false;
        return SeriesKey.Equals(castTarget.SeriesKey) && Type == castTarget.Type;
    }

    public override bool Equals(object? obj)
    {
        if (obj == this) return true;
        if (obj is not IStaticCustomizationTarget { } castObj) return false;
        return Equals(castObj);
    }

    public override int GetHashCode() => -356088729 + EqualityComparer<SeriesKey>.Default.GetHashCode(SeriesKey) + Type.GetHashCode();

    public ISyntaxNodeSelector GetSelector()
    {
        // Descendants rather than only direct children are matched, so labels nested at any depth
        // under the series node qualify.
        return new AllSelector(
            new SeriesLabelTypeSelector(Type),
            new DescendantsOfSelector(new SpesificSeriesSelector(SeriesKey)));
    }

    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        if (target is AllLabelsCustomizationTarget)
            return true;
        if (target is AllSeriesLabelCustomizationTarget)
            return true;
        if (target is SeriesLabelOfTypeCustomizationTarget typeTarget)
            return typeTarget.Type == Type;
        if (target is SeriesLabelCustomizationTarget serieTarget)
            return serieTarget.SeriesKey == SeriesKey && serieTarget.Type == Type;
        return false;
    }
}
