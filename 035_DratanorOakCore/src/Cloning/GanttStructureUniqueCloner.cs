/*
 * Clones a whole Gantt structure. GenerateKeyMap walks swimlanes, then columns, then milestones,
 * merging each child cloner's map into one builder. CloneWithKeyMap rebuilds all three lists with
 * that single combined map. Sharing one map lets references cross lists: a milestone position can
 * find activity keys that came from the swimlane maps, as GanttSwimlaneUniqueCloner supplies them.
 * Child maps are merged in that order, so a later duplicate old key overwrites an earlier one.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Gantt;

namespace Dratanor.Oak.Core.Cloning;

public sealed class GanttStructureUniqueCloner : IUniqueCloner<GanttStructure>
{
    private readonly IUniqueCloner<GanttColumn> _ganttColumnUniqueCloner;
    private readonly IUniqueCloner<GanttMilestone> _ganttMilestoneCloner;
    private readonly IUniqueCloner<GanttSwimlane> _ganttSwimlaneCloner;

    public GanttStructureUniqueCloner(IUniqueCloner<GanttColumn> ganttColumnUniqueCloner, IUniqueCloner<GanttMilestone> ganttMilestoneCloner, IUniqueCloner<GanttSwimlane> ganttSwimlaneCloner)
    {
        _ganttColumnUniqueCloner = ganttColumnUniqueCloner;
        _ganttMilestoneCloner = ganttMilestoneCloner;
        _ganttSwimlaneCloner = ganttSwimlaneCloner;
    }
    
    /// <summary>
    /// Clones each column in order with the shared map; the result keeps the input's count and
    /// order.
    /// </summary>
    private ImmutableList<GanttColumn> CloneWithKeyMap(ImmutableList<GanttColumn> columns, KeyMap keyMap)
    {
        var list = ImmutableList.CreateBuilder<GanttColumn>();
        foreach (var column in columns)
        {
            list.Add(_ganttColumnUniqueCloner.CloneWithKeyMap(column, keyMap));
        }

        return list.ToImmutable();
    }

    /// <summary>
    /// Each milestone's position is remapped with the full map, including activity keys contributed
    /// by swimlanes.
    /// </summary>
    private ImmutableList<GanttMilestone> CloneWithKeyMap(ImmutableList<GanttMilestone> milestones, KeyMap keyMap)
    {
        var list = ImmutableList.CreateBuilder<GanttMilestone>();
        foreach (var milestone in milestones)
        {
            list.Add(_ganttMilestoneCloner.CloneWithKeyMap(milestone, keyMap));
        }
        
        return list.ToImmutable();
    }

    private ImmutableList<GanttSwimlane> CloneWithKeyMap(ImmutableList<GanttSwimlane> swimlanes, KeyMap keyMap)
    {
        var list = ImmutableList.CreateBuilder<GanttSwimlane>();
        foreach (var swimlane in swimlanes)
        {
            list.Add(_ganttSwimlaneCloner.CloneWithKeyMap(swimlane, keyMap));
        }
        
        return list.ToImmutable();
    }
    
    /// <summary>
    /// Adds each column's map to the builder; Builder.Add overwrites an old key that is already
    /// present.
    /// </summary>
    private void MapKeys(ImmutableList<GanttColumn> columns, KeyMap.Builder builder)
    {
        foreach (var column in columns)
        {
            builder.Add(_ganttColumnUniqueCloner.GenerateKeyMap(column));
        }
    }

    private void MapKeys(ImmutableList<GanttMilestone> milestones, KeyMap.Builder builder)
    {
        foreach (var milestone in milestones)
        {
            builder.Add(_ganttMilestoneCloner.GenerateKeyMap(milestone));
        }
    }
    
    private void MapKeys(ImmutableList<GanttSwimlane> swimlanes, KeyMap.Builder builder)
    {
        foreach (var swimlane in swimlanes)
        {
            builder.Add(_ganttSwimlaneCloner.GenerateKeyMap(swimlane));
        }
    }
    
    /// <summary>
    /// All three lists receive the same map, and none of these steps adds entries to it.
    /// </summary>
    public GanttStructure CloneWithKeyMap(GanttStructure original, KeyMap keyMap)
    {
        original = original with { Swimlanes = CloneWithKeyMap(original.Swimlanes, keyMap) };
        original = original with { Columns = CloneWithKeyMap(original.Columns, keyMap) };
        original = original with { Milestones = CloneWithKeyMap(original.Milestones, keyMap) };
        
        return original;
    }

    /// <summary>
    /// Each call asks the generators for new keys again, so the map passed to CloneWithKeyMap
    /// should come from one call on this structure.
    /// </summary>
    public KeyMap GenerateKeyMap(GanttStructure original)
    {
        var builder = KeyMap.CreateBuilder();
        MapKeys(original.Swimlanes, builder);
        MapKeys(original.Columns, builder);
        MapKeys(original.Milestones, builder);
        return builder.Create();
    }
}
