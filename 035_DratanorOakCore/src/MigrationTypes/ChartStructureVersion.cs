/*
 * Holds two chart-structure flags and registers them with a composite serializer under indices 0
 * and 1.
 */
using System.Collections.Immutable;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.MigrationTypes;

public sealed record ChartStructureVersion(
    bool StackedSupportsDateAxis,
    bool VisibilityFromData)
{
    public sealed class Serializer : CompositeSerializer<ChartStructureVersion>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            // BEGIN GENERATED REGION
            RegisterMember<bool>(0, nameof(StackedSupportsDateAxis));
            RegisterMember<bool>(1, nameof(VisibilityFromData));
            // END GENERATED REGION
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Only index 1 gets a migration default; StackedSupportsDateAxis at index 0 has none.
            message.SetMigrationDefaultValue(1, /* VisibilityFromData */ false);
        }
    }
}
