/*
 * Defines an immutable Gantt milestone with a key, date, position and label, and a serializer that
 * upgrades older stored data. Ids 2 and 3 are migration-only slots for an older position and older
 * text. Migrate rebuilds Position at id 4 from ids 1 and 2, but only when id 4 was not explicitly
 * set. It then converts id 3 into Label at id 5, with Text.Empty as the fallback.
 */
namespace Dratanor.Oak.Core.Gantt;

using Dratanor.Data.Infrastructure;
using Dratanor.Data.MigrationTypes;
using Dratanor.Data.Migrators;
using Dratanor.Library.Extensions;
using Dratanor.Library.Serializable.Migrators;
using Dratanor.Serialization.Composites;

/// <summary> Gantt milestone. </summary>
public sealed record GanttMilestone(
    GanttMilestoneKey Key,
    DateTime DateTime,
    IGanttMilestonePosition Position,
    Text Label)
{
    public sealed class Serializer : CompositeSerializer<GanttMilestone>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember(0, x => x.Key);
            RegisterMember(1, x => x.DateTime);
            RegisterMigration<IGanttMilestonePosition>(2);
            RegisterMigration<ITextContentV1>(3);
            RegisterMember(4, x => x.Position);
            RegisterMember(5, x => x.Label);
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // When id 4 is already set, both the stored position and the stored date at id 1 are
            // left untouched.
            if (!message.IsExplicitlySet(4))
            {
                MigratePosition(message);
            }

            message.MigrateWithFallback<ITextContentV1, Text>(
                instanceMemberId: 3,
                nonLegacyMemberId: 5,
                migrateFunc: TextContentV1Migrator.Migrate,
                fallbackValue: Text.Empty);
        }

        private static void MigratePosition(IMigrationMessage message)
        {
            var dateTime = message.GetMemberValue<DateTime>(1);

            // Only the stored member at id 1 is overwritten. The local dateTime keeps its hour for
            // the location check below.
            message.OverwriteValue(1, dateTime.StartOfDay());

            // Only the hour is tested. At 14:30 the location is BeforeOrAfter. At 00:45 it is
            // Center, because Hour is 0 and the minutes are ignored.
            var location = dateTime.Hour > 0 ? GanttMilestoneLocation.BeforeOrAfter : GanttMilestoneLocation.Center;
            var position = message.GetMemberValue<IGanttMilestonePosition>(2);

            // Any position type other than these two records is written to id 4 as is, with its
            // stored location unchanged.
            position = position switch
            {
                GanttGlobalMilestonePosition globalPosition => globalPosition with { Location = location },
                GanttActivityMilestonePosition activityPosition => activityPosition with { Location = location },
                _ => position
            };

            message.OverwriteValue(4, position);
        }
    }
}
