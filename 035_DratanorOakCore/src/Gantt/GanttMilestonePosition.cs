/*
 * Defines the two milestone position records, one tied to an activity's StructureDimensionKey and
 * one global, each with its own composite serializer. Each Migrate sets Center as the migration
 * default for the location member. That member has id 1 in activity positions and id 0 in global
 * ones. GanttMilestone's migration may later replace the whole position with a copy carrying a
 * location derived from the stored hour.
 */
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Gantt;

public sealed record GanttActivityMilestonePosition(StructureDimensionKey ActivityKey, GanttMilestoneLocation Location) : IGanttMilestonePosition
{
    public sealed class Serializer : CompositeSerializer<GanttActivityMilestonePosition>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            
            RegisterMember(0, x => x.ActivityKey);
            RegisterMember(1, x => x.Location);
        }

        protected override void Migrate(IMigrationMessage message)
        {
            message.SetMigrationDefaultValue(1, GanttMilestoneLocation.Center);
        }
    }
}

/// <summary>
/// A global position carries only its location, so its single member is stored at id 0.
/// </summary>
public sealed record GanttGlobalMilestonePosition(GanttMilestoneLocation Location) : IGanttMilestonePosition
{
    public sealed class Serializer : CompositeSerializer<GanttGlobalMilestonePosition>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            
            RegisterMember(0, x => x.Location);
        }

        protected override void Migrate(IMigrationMessage message)
        {
            message.SetMigrationDefaultValue(0, GanttMilestoneLocation.Center);
        }
    }
}
