using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// The default implementation of <see cref="IPlotSeriesSettings"/>.
/// </summary>
public class DefaultPlotSeriesSettings : IPlotSeriesSettings
{
    /// <summary>
    /// The singleton instance of <see cref="DefaultPlotSeriesSettings"/>.
    /// </summary>
    private static DefaultPlotSeriesSettings s_instance = new DefaultPlotSeriesSettings();

    /// <summary>
    /// Gets the shared instance of the <see cref="DefaultPlotSeriesSettings"/> class.
    /// </summary>
    /// <returns>The shared instance.</returns>
    public static DefaultPlotSeriesSettings Create()
    {
        return s_instance;
    }

    /// <inheritdoc />
    public bool Equals(IPlotSeriesSettings? other)
    {
        // Any instance of this type equals any other, including copies made by the serializer
        // without the constructor.
        if (ReferenceEquals(other, this)) return true;
        if (other is null) return false;
        return other is DefaultPlotSeriesSettings;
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
        // This is a constant hash consistent with the type-only equality, and it is distinct from
        // the combine-as-line marker.
        return -346847313;
    }

    /// <summary>
    /// Defines a composite serializer for compositely serializing <see cref="DefaultPlotSeriesSettings"/>
    /// instances.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<DefaultPlotSeriesSettings>
    {
        /// <inheritdoc />
        protected override void Configure()
        {
            // There are no members to store, so deserialization only has to create the instance.
            SkipConstructor = true;
        }
    }
}
