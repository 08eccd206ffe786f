/*
 * Sets one indentation level on every Gantt activity whose structure key is in the given list.
 * Each swimlane is rebuilt with its activities checked one by one. Activities not in the list, and
 * listed keys that match no activity, leave the structure as it was. Only the structure changes;
 * the style is untouched.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttActivityIndentationLevelProcess(ImmutableArray<StructureDimensionKey> activityKeys, int indentationLevel)
    : IProcess<GanttObject, GanttObject>
{
    public ImmutableArray<StructureDimensionKey> ActivityKeys { get; } = activityKeys;

    public int IndentationLevel { get; } = indentationLevel;

    private GanttSwimlane MapSwimlane(GanttSwimlane swimlane)
    {
        return swimlane with
        {
            Activities = ResolveActivities(swimlane.Activities)
        };
    }

    private ImmutableList<GanttActivity> ResolveActivities(ImmutableList<GanttActivity> activities)
    {
        for (var i = 0; i < activities.Count; i++)
        {
            var activity = activities[i];
            GanttActivity newActivity;
            // A linear search of the key array for each activity. The cost grows with the number
            // of activities times the number of keys.
            if (ActivityKeys.Contains(activity.StructureKey))
            {
                newActivity = activity with
                {
                    IndentationLevel = IndentationLevel
                };
                // ImmutableList.Replace returns a new list. The variable is reassigned so that
                // later iterations and the final return see every change made so far.
                activities = activities.Replace(activity, newActivity);
            }
        }
        return activities;
    }

    private GanttStructure ResolveStructure(GanttStructure structure)
    {
        return structure with
        {
            Swimlanes = structure.Swimlanes
                .Select(MapSwimlane)
                .ToImmutableList()
        };
    }

    /// <summary>
    /// Every swimlane is rebuilt, even when no activity matches.
    /// </summary>
    public GanttObject Resolve(GanttObject input)
    {
        var structure = ResolveStructure(input.Structure);
        return input.WithStructure(structure);
    }
}
