/*
 * Holds the Gantt object's RenderSvg and LocalizedWeeks flags, registered for serialization under
 * indices 0 and 1.
 */
using System.Collections.Immutable;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.MigrationTypes;

public sealed record GanttObjectVersion(
    bool RenderSvg,
    bool LocalizedWeeks)
{
    public sealed class Serializer : CompositeSerializer<GanttObjectVersion>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            // BEGIN GENERATED REGION
            RegisterMember<bool>(0, nameof(RenderSvg));
            RegisterMember<bool>(1, nameof(LocalizedWeeks));
            // END GENERATED REGION
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Supplies false for LocalizedWeeks at index 1 only, the same flag and default the
            // chart version sets at index 7.
            message.SetMigrationDefaultValue(1, /* LocalizedWeeks */ false);
        }
    }
}
