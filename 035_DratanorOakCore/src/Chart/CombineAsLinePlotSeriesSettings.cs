using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// Plots series as line objects.
/// </summary>
public class CombineAsLinePlotSeriesSettings : IPlotSeriesSettings
{
    /// <summary>
    /// The singleton instance of <see cref="CombineAsLinePlotSeriesSettings"/>.
    /// </summary>
    private static CombineAsLinePlotSeriesSettings s_instance = new CombineAsLinePlotSeriesSettings();

    /// <summary>
    /// Gets the shared instance of the <see cref="CombineAsLinePlotSeriesSettings"/> class.
    /// </summary>
    /// <returns>The shared instance.</returns>
    public static CombineAsLinePlotSeriesSettings Create()
    {
        return s_instance;
    }

    /// <inheritdoc />
    public bool Equals(IPlotSeriesSettings? other)
    {
        // Every instance of this type is treated as equal, so deserialized copies made without the
        // constructor still match the shared instance.
        if (ReferenceEquals(other, this)) return true;
        if (other is null) return false;
        return other is CombineAsLinePlotSeriesSettings;
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(obj, this)) return true;
        if (obj is null) return false;
        return obj is IPlotSeriesSettings other && Equals(other);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // This is a fixed hash to match the type-only equality. It differs from
        // DefaultPlotSeriesSettings so the two markers hash apart.
        return -453112519;
    }

    /// <summary>
    /// Defines a composite serializer for compositely serializing <see cref="CombineAsLinePlotSeriesSettings"/>
    /// instances.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<CombineAsLinePlotSeriesSettings>
    {
        /// <inheritdoc />
        protected override void Configure()
        {
            // The type has no state, so the constructor is skipped and nothing is registered.
            SkipConstructor = true;
        }
    }
}
