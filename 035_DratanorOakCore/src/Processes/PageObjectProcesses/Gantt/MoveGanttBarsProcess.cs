/*
 * Moves each listed bar to new start and end dates. When DeltaActivityIndex is non-zero, it also
 * moves the bar into the activity that many global positions away from its current one. Bars are
 * processed in order against the structure as updated so far, and keys that are not found are
 * skipped. If any bar's target activity does not exist, the whole move is abandoned and the
 * untouched input structure is returned.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses.Gantt;

public sealed class MoveGanttBarsProcess : IProcess<GanttObject, GanttObject>
{
    public MoveGanttBarsProcess(
        ImmutableArray<(GanttBarKey bar, DateTime start, DateTime end)> bars,
        int deltaActivityIndex)
    {
        Bars = bars;
        DeltaActivityIndex = deltaActivityIndex;
    }

    public ImmutableArray<(GanttBarKey bar, DateTime start, DateTime end)> Bars { get; }

    public int DeltaActivityIndex { get; }

    GanttSwimlane MapSwimlane(GanttSwimlane swimlane, GanttActivity old, GanttActivity @new)
    {
        // Contains and Replace match by equality, so old must be the activity exactly as it
        // currently appears in the structure.
        if (!swimlane.Activities.Contains(old)) return swimlane;

        return swimlane with
        {
            Activities = swimlane.Activities.Replace(old, @new)
        };
    }

    GanttStructure ResolveStructure(GanttStructure structure)
    {
        var originalStructure = structure;

        foreach (var (bar, start, end) in Bars)
        {
            // When no bar has the key, FirstOrDefault yields a default tuple whose two parts are
            // both null.
            var (activity, barMatch) = structure
                .Swimlanes
                .SelectMany(x => x.Activities)
                .SelectMany(activity => activity.Bars.Select(bar => (activity, bar)))
                .FirstOrDefault(x => x.bar.Key == bar);

            if (activity is null || barMatch is null) continue;

            var updatedBar = barMatch with
            {
                StartDate = start,
                EndDate = end
            };

            // With no offset, the bar is replaced in place and keeps its position in the
            // activity's list.
            if (DeltaActivityIndex == 0)
            {
                var newActivity = activity with { Bars = activity.Bars.Replace(barMatch, updatedBar) };

                structure = structure with
                {
                    Swimlanes = structure.Swimlanes.Select(x => MapSwimlane(x, activity, newActivity))
                        .ToImmutableList()
                };

                continue;
            }

            // Otherwise the bar is removed from its source activity first, and the updated copy is
            // later appended to the end of the target's bars.
            var oldActivity = activity with { Bars = activity.Bars.Remove(barMatch) };

            structure = structure with
            {
                Swimlanes = structure.Swimlanes.Select(x => MapSwimlane(x, activity, oldActivity))
                    .ToImmutableList()
            };

            // For example, an activity at global index 4 with DeltaActivityIndex 2 sends the bar
            // to index 6.
            var activityIndex = structure.GetGlobalActivityIndex(activity.StructureKey) + DeltaActivityIndex;

            var activityTuple = structure.ActivityFromIndex(activityIndex);

            // Returning originalStructure also discards moves already applied to bars earlier in
            // the loop.
            if (!activityTuple.HasValue)
            {
                // There is no activity to the left or to the right so we stop by not moving any bars at all
                return originalStructure;
            }

            activity = activityTuple.Value.Activity;

            var newActivity2 = activity with { Bars = activity.Bars.Add(updatedBar) };

            var swimlane = structure.Swimlanes[activityTuple.Value.Swimlane];

            var newSwimlane = swimlane with { Activities = swimlane.Activities.Replace(activity, newActivity2) };

            structure = structure with { Swimlanes = structure.Swimlanes.Replace(swimlane, newSwimlane) };
        }

        return structure;
    }

    public GanttObject Resolve(GanttObject input)
    {
        var structure = ResolveStructure(input.Structure);

        return input.WithStructure(structure);
    }
}
