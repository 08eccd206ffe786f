/*
 * Clones a swimlane together with its activities. GenerateKeyMap pairs a non-empty swimlane key
 * with a fresh one and merges in every activity's map, which includes their processes.
 * CloneWithKeyMap rewrites the swimlane key and then clones each activity with that same combined
 * map. A swimlane with an empty key is still cloned: it gets a new key directly, and its
 * activities are remapped normally.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Gantt;

namespace Dratanor.Oak.Core.Cloning;

public sealed class GanttSwimlaneUniqueCloner : IUniqueCloner<GanttSwimlane>
{
    private readonly IUniqueCloner<GanttActivity> _ganttActivityUniqueCloner;
    private readonly IUniqueKeyGenerator<GanttSwimlaneKey> _keyGenerator;
    
    public GanttSwimlaneUniqueCloner(IUniqueKeyGenerator<GanttSwimlaneKey> keyGenerator, IUniqueCloner<GanttActivity> ganttActivityUniqueCloner)
    {
        _keyGenerator = keyGenerator;
        _ganttActivityUniqueCloner = ganttActivityUniqueCloner;
    }
    
    /// <summary>
    /// Clones activities in list order with the shared map; count and order are preserved.
    /// </summary>
    private ImmutableList<GanttActivity> CloneWithKeyMap(ImmutableList<GanttActivity> activities, KeyMap keyMap)
    {
        var list = ImmutableList.CreateBuilder<GanttActivity>();
        foreach (var activity in activities)
        {
            list.Add(_ganttActivityUniqueCloner.CloneWithKeyMap(activity, keyMap));
        }

        return list.ToImmutable();
    }
    
    /// <summary>
    /// Merges each activity's map into the shared builder; for a duplicate old key the later
    /// activity's entry wins.
    /// </summary>
    private void MapKeys(ImmutableList<GanttActivity> activities, KeyMap.Builder builder)
    {
        foreach (var activity in activities)
        {
            builder.Add(_ganttActivityUniqueCloner.GenerateKeyMap(activity));
        }
    }

    public GanttSwimlane CloneWithKeyMap(GanttSwimlane original, KeyMap keyMap)
    {
        // Swimlane key can be empty despite the interface. We want to use the key map here so we translate empty to something that exists in the key map.
        var key = original.Key;
        // An empty key never has an entry, so a new key is generated here; a non-empty key with no
        // entry is left unchanged.
        if (key.IsEmpty)
        {
            original = original with { Key = _keyGenerator.GetNext() };
        }
        else if (keyMap.TryGet(key, out GanttSwimlaneKey newKey))
        {
            original = original with { Key = newKey };
        }
        
        // Activities are remapped after the swimlane key, using the same map passed in.
        original = original with { Activities = CloneWithKeyMap(original.Activities, keyMap) };
        return original;
    }

    public KeyMap GenerateKeyMap(GanttSwimlane original)
    {
        var builder = KeyMap.CreateBuilder();
        var key = original.Key;
        // Only non-empty keys are mapped; an empty key is handled at clone time.
        if (!key.IsEmpty)
        {
            var newKey = _keyGenerator.GetNext();
            builder.Add(key, newKey);
        }
        MapKeys(original.Activities, builder);
        return builder.Create();
    }
}
