namespace Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Targets a specific data point in a scatter series.
/// </summary>
public sealed class ScatterDataPointCustomizationTarget : IStaticCustomizationTarget
{
    public sealed class Serializer : CompositeSerializer<ScatterDataPointCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // Ids 0 and 1 fix the serialized layout; keep them stable for documents that are
            // already stored.
            RegisterMember<SeriesKey>(0u, nameof(SeriesKey));
            RegisterMember<StructureDimensionKey>(1u, nameof(DataPointKey));
        }
    }

    /// <summary>
    /// Initializes new instance of the <see cref="ScatterDataPointCustomizationTarget"/> class.
    /// </summary>
    /// <param name="seriesKey">Key of the series to target.</param>
    /// <param name="dataPointKey">Key of the data point to target explicitly.</param>
    public ScatterDataPointCustomizationTarget(SeriesKey seriesKey, StructureDimensionKey dataPointKey)
    {
        SeriesKey = seriesKey;
        DataPointKey = dataPointKey;
    }

    /// <summary>
    /// Gets the key of the data point to target explicitly.
    /// </summary>
    public StructureDimensionKey DataPointKey { get; }

    /// <summary>
    /// Gets the key of the series being targeted.
    /// </summary>
    public SeriesKey SeriesKey { get; }

    /// <inheritdoc/>
    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (other == this)
            return true;
        if (other is null)
            return false;
        if (other is not ScatterDataPointCustomizationTarget target)
            return false;
        // Both keys must match; the same point key in another series is a different target.
        return DataPointKey.Equals(target.DataPointKey) && SeriesKey.Equals(target.SeriesKey);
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
        // Each field is mixed in by multiplying the running hash by a constant and adding the
        // field's hash, so the order of fields changes the result. Equal keys still give equal
        // hashes.
        int hashCode = 121063303;
        hashCode = hashCode * -1521134295 + EqualityComparer<StructureDimensionKey>.Default.GetHashCode(DataPointKey);
        hashCode = hashCode * -1521134295 + EqualityComparer<SeriesKey>.Default.GetHashCode(SeriesKey);
        return hashCode;
    }

    /// <inheritdoc/>
    public ISyntaxNodeSelector GetSelector()
    {
        return new ScatterDataPointSelector(SeriesKey, DataPointKey);
    }

    /// <inheritdoc/>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        // A single point lies inside any series-wide target, but a series or scatter-series target
        // contains it only when its series key matches.
        if (target is AllSeriesCustomizationTarget)
            return true;
        if (target is SeriesCustomizationTarget series)
            return series.SeriesKey == SeriesKey;
        // Another point target contains this one only when both the series key and the point key
        // are the same.
        if (target is ScatterDataPointCustomizationTarget tgt &&
            tgt.SeriesKey == SeriesKey && tgt.DataPointKey == DataPointKey)
            return true;
        if (target is ScatterSeriesCustomizationTarget scatter)
            return scatter.SeriesKey == SeriesKey;
        return false;
    }
}
