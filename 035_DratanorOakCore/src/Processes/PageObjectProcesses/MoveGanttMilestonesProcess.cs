/*
 * Sets new dates on Gantt milestones found by key and, when DeltaActivityIndex is not zero, moves
 * each one's anchor that many activities along in global order. The current position becomes a
 * global activity index, the delta is added, and the sum picks either an activity anchor or a
 * global position. Entries apply one after another, and entries whose key is not found are
 * skipped.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class MoveGanttMilestonesProcess(ImmutableArray<(GanttMilestoneKey Key, DateTime DateTime, GanttMilestoneLocation Location)> milestones, int deltaActivityIndex) : IProcess<GanttObject, GanttObject>
{
    public int DeltaActivityIndex { get; }= deltaActivityIndex;
    public ImmutableArray<(GanttMilestoneKey Key, DateTime DateTime, GanttMilestoneLocation Location)> Milestones { get; } = milestones;

    private GanttStructure ResolveStructure(GanttStructure structure)
    {
        foreach (var movedMilestone in Milestones)
        {
            var milestone = structure.Milestones.FirstOrDefault(x => x.Key == movedMilestone.Key);
            if (milestone is not null)
            {
                var position = milestone.Position;
                var activitiesCount = structure.GetActivitiesCount();
                // A global position counts as one past the last activity, so with 4 activities it
                // maps to 4, and a delta of -2 then anchors it to the activity at index 2.
                var oldGlobalActivityIndex = position switch
                {
                    GanttActivityMilestonePosition p => structure.GetGlobalActivityIndex(p.ActivityKey),
                    GanttGlobalMilestonePosition => activitiesCount,
                    _ => -1
                };

                IGanttMilestonePosition newPosition;
                // A zero delta keeps the current anchor and only updates Location.
                if (DeltaActivityIndex == 0)
                {
                    newPosition = position switch
                    {
                        GanttGlobalMilestonePosition p => p with { Location = movedMilestone.Location },
                        GanttActivityMilestonePosition p => p with { Location = movedMilestone.Location },
                        _ => position
                    };
                }
                else if (oldGlobalActivityIndex + DeltaActivityIndex >= activitiesCount)
                {
                    // For example, an activity at index 2 with a delta of 3 and 4 activities gives
                    // 5, which becomes a global position.
                    newPosition = new GanttGlobalMilestonePosition(movedMilestone.Location);
                }
                else
                {
                    var activityInfo = structure.ActivityFromIndex(oldGlobalActivityIndex + DeltaActivityIndex);
                    // When no activity is found, the loop stops and returns the structure with
                    // earlier entries applied and this entry and any later ones skipped.
                    if (activityInfo is null) return structure;
                    newPosition = new GanttActivityMilestonePosition(activityInfo.Value.Activity.StructureKey, movedMilestone.Location);
                }

                var newMilestone = milestone with { DateTime = movedMilestone.DateTime, Position = newPosition };
                structure = structure with { Milestones = structure.Milestones.Replace(milestone, newMilestone) };
            }
        }

        return structure;
    }

    public GanttObject Resolve(GanttObject input)
    {
        var structure = ResolveStructure(input.Structure);
        return input.WithStructure(structure);
    }
}
