namespace Dratanor.Oak.Core.Modification.Styling;

using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Targets all shapes corresponding to data points in a given series.
/// </summary>
public sealed class SeriesCustomizationTarget : IStaticCustomizationTarget
{
    public sealed class Serializer : CompositeSerializer<SeriesCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // Id 0 is part of the stored form and must stay stable.
            RegisterMember<SeriesKey>(0u, nameof(SeriesKey));
        }
    }
    /// <summary>
    /// Initializes new instance of the <see cref="SeriesCustomizationTarget" class./>
    /// </summary>
    public SeriesCustomizationTarget(SeriesKey seriesKey) => SeriesKey = seriesKey;

    /// <summary>
    /// Gets the key of the series being targeted.
    /// </summary>
    public SeriesKey SeriesKey { get; }

    /// <inheritdoc/>
    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (other == this) return true;
        if (other is null) return false;
        if (other is not SeriesCustomizationTarget series) return false;
        return SeriesKey.Equals(series.SeriesKey);
    }

    /// <inheritdoc/>
    public override bool Equals(object? obj)
    {
        if (obj == this) return true;
        if (obj is null) return false;
        if (obj is not IStaticCustomizationTarget other) return false;
        return Equals(other);
    }

    /// <inheritdoc/>
    public override int GetHashCode() => -356088729 + EqualityComparer<SeriesKey>.Default.GetHashCode(SeriesKey);

    /// <inheritdoc/>
    public ISyntaxNodeSelector GetSelector()
    {
        // This selects the series node itself, whereas the scatter and label targets select nodes
        // below it.
        return new SpesificSeriesSelector(SeriesKey);
    }

    /// <inheritdoc/>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        // Only series-wide targets contain a series target; the scatter series target for the same
        // key does not.
        if (target is AllSeriesCustomizationTarget)
            return true;
        if (target is SeriesCustomizationTarget series)
            return series.SeriesKey == SeriesKey;
        return false;
    }
}
