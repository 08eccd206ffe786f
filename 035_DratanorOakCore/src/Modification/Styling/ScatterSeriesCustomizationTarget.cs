/*
 * Targets the scatter data point nodes of one series, identified by its key. Equality and the hash
 * both depend only on that key, and the serializer restores the key as member 0 without running
 * the constructor. IsSubsetOf treats the all-series target, or another scatter-series target with
 * the same key, as containing it.
 */
namespace Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Targets scatter data points in a given series.
/// </summary>
public sealed class ScatterSeriesCustomizationTarget : IStaticCustomizationTarget
{
    public sealed class Serializer : CompositeSerializer<ScatterSeriesCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // Member id 0 identifies the key in serialized data. Changing it would mismatch data
            // written with this id.
            RegisterMember<SeriesKey>(0u, nameof(SeriesKey));
        }
    }

    /// <summary>
    /// Initializes new instance of the <see cref="ScatterSeriesCustomizationTarget"/> class.
    /// </summary>
    public ScatterSeriesCustomizationTarget(SeriesKey seriesKey) => SeriesKey = seriesKey;

    /// <summary>
    /// Gets the key of the series being targeted.
    /// </summary>
    public SeriesKey SeriesKey { get; }

    /// <inheritdoc/>
    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (other == this) return true;
        if (other is null) return false;
        if (other is not ScatterSeriesCustomizationTarget series) return false;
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
    public override int GetHashCode() => -356088729 + SeriesKey.GetHashCode();

    /// <inheritdoc/>
    public ISyntaxNodeSelector GetSelector()
    {
        // A node matches only when both conditions hold: it has a scatter data point annotation,
        // and it is a child of the node for this series key.
        return new AllSelector(
            new AnnotationTypeSelector<SyntaxStructure.Annotations.ScatterDataPointAnnotation>(),
            new ChildOfSelector(new SpesificSeriesSelector(SeriesKey)));
    }

    /// <inheritdoc/>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        if (target is AllSeriesCustomizationTarget)
            return true;
        if (target is ScatterSeriesCustomizationTarget series)
            return series.SeriesKey == SeriesKey;
        // Any other target, including a per-point scatter target, is not treated as containing
        // this one.
        return false;
    }
}
