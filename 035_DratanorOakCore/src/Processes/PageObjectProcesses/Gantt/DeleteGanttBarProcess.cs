/*
 * Removes Gantt bars by key from every activity in every swimlane of a Gantt chart. Resolve walks
 * from the structure to each swimlane to each activity, and each activity is stripped of one bar
 * per key in turn. Each level is rebuilt with a `with` copy and a new immutable list.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses.Gantt;

public sealed class DeleteGanttBarProcess : IProcess<GanttObject, GanttObject>
{
    private readonly GanttBarKey[] _barKeys;

    public DeleteGanttBarProcess(params GanttBarKey[] barKeys)
    {
        _barKeys = barKeys;
    }

    private GanttActivity MapActivities(GanttActivity activity)
    {
        foreach (var barKey in _barKeys)
        {
            activity = RemoveBarFromActivity(activity, barKey);
        }

        return activity;
    }

    private GanttSwimlane MapSwimlane(GanttSwimlane swimlane)
    {
        return swimlane with
        {
            Activities = swimlane.Activities.Select(MapActivities).ToImmutableList()
        };
    }

    /// <summary>
    /// Only the first bar whose key matches is removed. An activity with no match is returned as
    /// the same instance. A key repeated in the constructor arguments therefore removes one more
    /// matching bar for each repetition.
    /// </summary>
    private GanttActivity RemoveBarFromActivity(GanttActivity activity, GanttBarKey processKey)
    {
        var barToRemove = activity.Bars.Find(p => p.Key.Equals(processKey));

        if (barToRemove == null) return activity;

        return activity with
        {
            Bars = activity.Bars.Remove(barToRemove)
        };
    }

    private GanttStructure ResolveStructure(GanttStructure structure)
    {
        return structure with
        {
            Swimlanes = structure.Swimlanes.Select(MapSwimlane).ToImmutableList()
        };
    }

    public GanttObject Resolve(GanttObject input)
    {
        var newStructure = ResolveStructure(input.Structure);

        return input.WithStructure(newStructure);
    }
}
