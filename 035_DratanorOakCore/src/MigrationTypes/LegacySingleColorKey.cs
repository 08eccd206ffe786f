using Grunt.Chromatics;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.MigrationTypes;

/// <summary>
/// An <see cref="ILegacyChartColorKey"/> representing a single color.
/// </summary>
/// <param name="color">The color.</param>
public sealed class LegacySingleColorKey(Color color) : ILegacyChartColorKey
{
    /// <summary>
    /// Gets the color.
    /// </summary>
    public Color Color { get; } = color;

    /// <summary>
    /// A custom <see cref="ISerializationContribution"/> for <see cref="LegacySingleColorKey"/>.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<LegacySingleColorKey>
    {
        /// <inheritdoc/>
        protected override void Configure()
        {
            SkipConstructor = true;
            // Color is the only stored member. Its index must stay 0 for existing documents to
            // read back.
            const uint ColorIndex = 0;
            RegisterMember<Color>(ColorIndex, nameof(Color));
        }
    }
}
