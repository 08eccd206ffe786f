/*
 * Rewrites the activity key of an activity-anchored bracket position through a key map built
 * elsewhere, and contributes no map entries of its own. Other position kinds, and activity
 * positions whose key has no entry, come back unchanged.
 */
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Cloning;

public sealed class GanttBracketPositionUniqueCloner : IUniqueCloner<IGanttBracketPosition>
{
    public IGanttBracketPosition CloneWithKeyMap(IGanttBracketPosition original, KeyMap keyMap)
    {
        if (original is GanttActivityBracketPosition activityPosition)
        {
            if (keyMap.TryGet(activityPosition.ActivityKey, out StructureDimensionKey newStructureKey))
            {
                return activityPosition with { ActivityKey = newStructureKey };
            }

            return activityPosition;
        }
        return original;
    }

    public KeyMap GenerateKeyMap(IGanttBracketPosition original)
    {
        return KeyMap.Empty; // Activity cloner will provide us keymaps
    }
}
