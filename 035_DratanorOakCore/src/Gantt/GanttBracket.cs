/*
 * Defines an immutable Gantt bracket with a key, position, start and end dates and a label, plus
 * its composite serializer. The serializer registers each stored member under a numeric id. Id 4
 * holds text of the older ITextContentV1 type. Migrate converts it through
 * TextContentV1Migrator.Migrate into Label at id 5, with Text.Empty as the fallback.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Serialization.Composites;
using Dratanor.Library.Serializable.Migrators;
using Dratanor.Data.MigrationTypes;
using Dratanor.Data.Migrators;

namespace Dratanor.Oak.Core.Gantt;

public sealed record GanttBracket(GanttBracketKey Key, IGanttBracketPosition Position, DateTime StartDate, DateTime EndDate, Text Label)
{
    public sealed class Serializer : CompositeSerializer<GanttBracket>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember(0, x => x.Key);
            RegisterMember(1, x => x.Position);
            RegisterMember(2, x => x.StartDate);
            RegisterMember(3, x => x.EndDate);
            // Id 4 is registered only as a migration slot, not as a record member, so only Migrate
            // reads it.
            RegisterMigration<ITextContentV1>(4);
            RegisterMember(5, x => x.Label);
        }

        protected override void Migrate(IMigrationMessage message)
        {
            message.MigrateWithFallback<ITextContentV1, Text>(
                instanceMemberId: 4,
                nonLegacyMemberId: 5,
                migrateFunc: TextContentV1Migrator.Migrate,
                fallbackValue: Text.Empty);
        }
    }
}
