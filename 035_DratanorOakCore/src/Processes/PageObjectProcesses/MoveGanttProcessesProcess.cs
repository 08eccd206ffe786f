/*
 * Sets new dates on Gantt processes and, when DeltaActivityIndex is not zero, moves each to the
 * activity that many places away in global activity order. Each entry finds the first activity,
 * across all swimlanes, that holds a process with its key. That process is either replaced in
 * place or removed from its activity and appended to the target activity. Entries run in order
 * against the updated structure, so each one sees the moves made before it.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class MoveGanttProcessesProcess(ImmutableArray<(GanttProcessKey Key, DateTime StartDate, DateTime EndDate)> processes, int deltaActivityIndex) : IProcess<GanttObject, GanttObject>
{
    public int DeltaActivityIndex { get; }= deltaActivityIndex;
    public ImmutableArray<(GanttProcessKey Key, DateTime StartDate, DateTime EndDate)> Processes { get; } = processes;

    private GanttSwimlane MapSwimlane(GanttSwimlane swimlane, GanttActivity old, GanttActivity @new)
    {
        // ImmutableList.Replace throws when the item is absent, so swimlanes that do not hold the
        // activity are returned as they are.
        if (!swimlane.Activities.Contains(old)) return swimlane;
        return swimlane with { Activities = swimlane.Activities.Replace(old, @new) };
    }

    private GanttStructure ResolveStructure(GanttStructure structure)
    {
        var originalStructure = structure;

        foreach (var p in Processes)
        {
            var (activity, process) = structure.Swimlanes.SelectMany(x => x.Activities)
                .SelectMany(activity => activity.Processes.Select(process => (activity, process)))
                .Where(x => x.process.Key == p.Key).FirstOrDefault();

            if (activity is not null && process is not null)
            {
                var newProcess = process with { StartDate = p.StartDate, EndDate = p.EndDate };
                if (DeltaActivityIndex == 0)
                {
                    var newActivity = activity with { Processes = activity.Processes.Replace(process, newProcess) };
                    structure = structure with { Swimlanes = structure.Swimlanes.Select(x => MapSwimlane(x, activity, newActivity)).ToImmutableList() };
                }
                else
                {
                    var oldActivity = activity with { Processes = activity.Processes.Remove(process) };
                    structure = structure with { Swimlanes = structure.Swimlanes.Select(x => MapSwimlane(x, activity, oldActivity)).ToImmutableList() };

                    // Removing a process changes neither the activity count nor the keys, so the
                    // index is still valid; for example, index 3 with a delta of -2 targets the
                    // activity at index 1.
                    var globalActivityIndex = structure.GetGlobalActivityIndex(activity.StructureKey) + DeltaActivityIndex;
                    var newSwimlane = structure.ActivityFromIndex(globalActivityIndex);
                    // An out-of-range target refuses the whole move: the original structure
                    // comes back, with no entry moved.
                    if (newSwimlane is null) return originalStructure;

                    activity = newSwimlane.Value.Activity;
                    var newActivity = activity with { Processes = activity.Processes.Add(newProcess) };
                    // The lookup also returns the target's swimlane index, which locates the list
                    // whose activity is replaced.
                    var swimlane = structure.Swimlanes[newSwimlane.Value.Swimlane];
                    var x = swimlane with { Activities = swimlane.Activities.Replace(activity, newActivity) };
                    structure = structure with { Swimlanes = structure.Swimlanes.Replace(swimlane, x) };
                }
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
