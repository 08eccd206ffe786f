namespace Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Targets labels at a specific scatter data point (identified by series key, data point key, and label type).
/// </summary>
public sealed class ScatterDataPointLabelCustomizationTarget : IStaticCustomizationTarget
{
    public sealed class Serializer : CompositeSerializer<ScatterDataPointLabelCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // Ids 0 to 2 fix the serialized layout and must keep their meaning for stored
            // documents.
            RegisterMember<SeriesKey>(0u, nameof(SeriesKey));
            RegisterMember<StructureDimensionKey>(1u, nameof(DataPointKey));
            RegisterMember<SeriesLabelType>(2u, nameof(Type));
        }
    }

    /// <summary>
    /// Initializes new instance of the <see cref="ScatterDataPointLabelCustomizationTarget"/> class.
    /// </summary>
    /// <param name="seriesKey">Key of the series.</param>
    /// <param name="dataPointKey">Key of the data point within the series.</param>
    /// <param name="type">Label type to target.</param>
    public ScatterDataPointLabelCustomizationTarget(SeriesKey seriesKey, StructureDimensionKey dataPointKey, SeriesLabelType type)
    {
        SeriesKey = seriesKey;
        DataPointKey = dataPointKey;
        Type = type;
    }

    /// <summary>
    /// Gets the key of the data point.
    /// </summary>
    public StructureDimensionKey DataPointKey { get; }

    /// <summary>
    /// Gets the key of the series.
    /// </summary>
    public SeriesKey SeriesKey { get; }

    /// <summary>
    /// Gets the label type being targeted.
    /// </summary>
    public SeriesLabelType Type { get; }

    /// <inheritdoc/>
    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (other == this)
            return true;
        if (other is null)
            return false;
        if (other is not ScatterDataPointLabelCustomizationTarget target)
            return false;
        // All three of series, point and label type must match; a different label type at the same
        // point is a separate target.
        return DataPointKey.Equals(target.DataPointKey) && SeriesKey.Equals(target.SeriesKey) && Type == target.Type;
    }

    /// <inheritdoc/>
    public override bool Equals(object? obj)
    {
        if (obj == this)
            return true;
        if (obj is null)
            return false;
        if (obj is not IStaticCustomizationTarget other)
            return false;
        return Equals(other);
    }

    /// <inheritdoc/>
    public override int GetHashCode()
    {
        int hashCode = 121063303;
        // Label type is mixed in last, so targets for one point that differ only by type usually
        // hash apart.
        hashCode = hashCode * -1521134295 + EqualityComparer<StructureDimensionKey>.Default.GetHashCode(DataPointKey);
        hashCode = hashCode * -1521134295 + EqualityComparer<SeriesKey>.Default.GetHashCode(SeriesKey);
        hashCode = hashCode * -1521134295 + EqualityComparer<SeriesLabelType>.Default.GetHashCode(Type);
        return hashCode;
    }

    /// <inheritdoc/>
    public ISyntaxNodeSelector GetSelector()
    {
        // The label must be of the requested type and be a descendant of the chosen scatter point.
        // Labels of that type elsewhere in the series are not selected.
        return new AllSelector(
            new SeriesLabelTypeSelector(Type),
            new DescendantsOfSelector(new ScatterDataPointSelector(SeriesKey, DataPointKey)));
    }

    /// <inheritdoc/>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        // Broader label targets contain this one when their series and type match. The all-labels
        // and all-series-labels targets contain it unconditionally.
        if (target is AllLabelsCustomizationTarget)
            return true;
        if (target is AllSeriesLabelCustomizationTarget)
            return true;
        if (target is SeriesLabelOfTypeCustomizationTarget typeTarget)
            return typeTarget.Type == Type;
        if (target is SeriesLabelCustomizationTarget serieTarget)
            return serieTarget.SeriesKey == SeriesKey && serieTarget.Type == Type;
        // A point-label target with the same series and point contains this one only when the
        // label type also matches.
        if (target is ScatterDataPointLabelCustomizationTarget tgt &&
            tgt.SeriesKey == SeriesKey && tgt.DataPointKey == DataPointKey)
            return tgt.Type == Type;
        return false;
    }
}
