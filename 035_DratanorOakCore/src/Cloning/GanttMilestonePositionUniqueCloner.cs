/*
 * Rewrites the activity key of an activity-anchored milestone position through a key map built
 * elsewhere, and adds no entries itself. Other position kinds, and activity positions with no
 * matching entry, come back unchanged.
 */
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Cloning;

public sealed class GanttMilestonePositionUniqueCloner : IUniqueCloner<IGanttMilestonePosition>
{
    public IGanttMilestonePosition CloneWithKeyMap(IGanttMilestonePosition original, KeyMap keyMap)
    {
        if (original is GanttActivityMilestonePosition activityPosition)
        {
            if (keyMap.TryGet(activityPosition.ActivityKey, out StructureDimensionKey newStructureKey))
            {
                return activityPosition with { ActivityKey = newStructureKey };
            }

            return activityPosition;
        }
        return original;
    }

    public KeyMap GenerateKeyMap(IGanttMilestonePosition original)
    {
        return KeyMap.Empty; // Activity cloner will provide us keymaps
    }
}
