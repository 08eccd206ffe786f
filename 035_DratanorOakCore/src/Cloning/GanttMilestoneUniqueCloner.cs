/*
 * Clones a Gantt milestone by replacing its key with the one GenerateKeyMap paired with it, then
 * cloning its position with the same map. The milestone's own map holds at most its key, so the
 * position's activity key is remapped only from entries the caller merged in.
 */
using Dratanor.Oak.Core.Gantt;

namespace Dratanor.Oak.Core.Cloning;

public sealed class GanttMilestoneUniqueCloner : IUniqueCloner<GanttMilestone>
{
    private readonly IUniqueCloner<IGanttMilestonePosition> _ganttMilestonePositionUniqueCloner;
    private readonly IUniqueKeyGenerator<GanttMilestoneKey> _keyGenerator;
    
    public GanttMilestoneUniqueCloner(IUniqueCloner<IGanttMilestonePosition> ganttMilestonePositionUniqueCloner, IUniqueKeyGenerator<GanttMilestoneKey> keyGenerator)
    {
        _ganttMilestonePositionUniqueCloner = ganttMilestonePositionUniqueCloner;
        _keyGenerator = keyGenerator;
    }

    public GanttMilestone CloneWithKeyMap(GanttMilestone original, KeyMap keyMap)
    {
        // Milestone key can be empty despite the interface. We want to use the key map here so we translate empty to something that exists in the key map.
        if (original.Key.IsEmpty)
        {
            // An empty key has no entry, so a fresh one is drawn here; a non-empty key with no
            // entry is kept.
            original = original with { Key = _keyGenerator.GetNext() };
        }
        else if (keyMap.TryGet(original.Key, out GanttMilestoneKey newKey))
        {
            original = original with { Key = newKey };
        }

        // The position uses the full map passed in, not just this milestone's entries.
        original = original with { Position = _ganttMilestonePositionUniqueCloner.CloneWithKeyMap(original.Position, keyMap) };
        return original;
    }

    public KeyMap GenerateKeyMap(GanttMilestone original)
    {
        var milestone = original.Key;
        // An empty key yields an empty map and is handled in CloneWithKeyMap.
        if (milestone.IsEmpty)
        {
            return KeyMap.Empty;
        }

        return KeyMap.Create(milestone, _keyGenerator.GetNext());
    }
}
