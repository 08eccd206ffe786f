/*
 * Holds the points of one grouped scatter series as immutable value data, compared element by
 * element and serialized under a single id.
 */
using System.Collections.Immutable;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// The settings of a grouped scatter series: the points that belong to it.
/// </summary>
public sealed class ScatterPlotSeriesSettings(ImmutableArray<ScatterPlotDataPoint> dataPoints) : IPlotSeriesSettings
{
    public ImmutableArray<ScatterPlotDataPoint> DataPoints { get; } = dataPoints;

    /// <summary>
    /// Only another ScatterPlotSeriesSettings can be equal, and only when its points match in the
    /// same order.
    /// </summary>
    public bool Equals(IPlotSeriesSettings? other)
        => ReferenceEquals(this, other) || other is ScatterPlotSeriesSettings settings && DataPoints.SequenceEqual(settings.DataPoints);

    public override bool Equals(object? obj) => obj is IPlotSeriesSettings other && Equals(other);

    /// <summary>
    /// Hashing by length agrees with Equals, since equal sequences always have the same length.
    /// </summary>
    public override int GetHashCode() => DataPoints.Length;

    public sealed class Serializer : CompositeSerializer<ScatterPlotSeriesSettings>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ImmutableArray<ScatterPlotDataPoint>>(0, nameof(DataPoints));
        }
    }
}
