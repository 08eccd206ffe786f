/*
 * Holds two legend flags as an immutable record whose nested serializer registers them under
 * indices 0 and 1; no Migrate override supplies defaults for either.
 */
using System.Collections.Immutable;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.MigrationTypes;

public sealed record ChartLegendObjectVersion(
    bool ReverseSeriesOrder,
    bool RenderSvg)
{
    public sealed class Serializer : CompositeSerializer<ChartLegendObjectVersion>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            // BEGIN GENERATED REGION
            RegisterMember<bool>(0, nameof(ReverseSeriesOrder));
            RegisterMember<bool>(1, nameof(RenderSvg));
            // END GENERATED REGION
        }
    }
}
