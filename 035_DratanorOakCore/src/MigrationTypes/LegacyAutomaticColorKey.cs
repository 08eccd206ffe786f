/*
 * Implements ILegacyChartColorKey with no state: its serializer registers no members, and
 * ConstructType returns a new instance for every message.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.MigrationTypes;

public sealed class LegacyAutomaticColorKey : ILegacyChartColorKey
{
    public sealed class Serializer : CompositeSerializer<LegacyAutomaticColorKey>
    {
        protected override void Configure()
        {
        }

        protected override LegacyAutomaticColorKey ConstructType(IMessage message)
        {
            return new();
        }
    }
}
