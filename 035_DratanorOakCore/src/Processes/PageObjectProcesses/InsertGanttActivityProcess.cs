using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

/// <summary>
/// Inserts one new default activity into a Gantt structure, positioned relative to a flat activity
/// index.
/// </summary>
public sealed class InsertGanttActivityProcess(StructureDimensionKey key,
                                               int insertAfterIndex) : IProcess<GanttObject, GanttObject>
{
    public int InsertAfterIndex { get; } = insertAfterIndex;
    public StructureDimensionKey Key { get; } = key;

    /// <summary>
    /// Creates a new <see cref="GanttActivity"/> with the specified indentation level and default values for other properties.
    /// </summary>
    /// <param name="indentationLevel">The indentation level for the new activity.</param>
    /// <returns>A new <see cref="GanttActivity"/> instance.</returns>
    private GanttActivity CreateActivity(int indentationLevel)
    {
        // The new activity gets the "Description" text, empty secondary texts and no processes or
        // bars. It carries the given key.
        return new GanttActivity(
            Key,
            Text.FromString("Description"),
            Text.Empty,
            Text.Empty,
            FunctionalList<GanttProcess>.Empty,
            FunctionalList<GanttBar>.Empty,
            indentationLevel
        );
    }

    private GanttSwimlane PipeSwimlane(GanttSwimlane currentSwimlane,
                                       GanttSwimlane targetSwimlane,
                                       int localActivityIndex,
                                       GanttActivity newActivity)
    {
        // The target swimlane is found by equality with the selected swimlane. Non-matching
        // swimlanes are returned unchanged.
        if (currentSwimlane == targetSwimlane)
            return currentSwimlane with { Activities = ResolveActivities(currentSwimlane.Activities, localActivityIndex, newActivity) };

        return currentSwimlane;
    }

    private ImmutableList<GanttActivity> ResolveActivities(ImmutableList<GanttActivity> activities,
                                                           int localActivityIndex,
                                                           GanttActivity newActivity)
    {
        return activities.Insert(localActivityIndex, newActivity);
    }

    /// <summary>
    /// With InsertAfterIndex 0, the new activity goes at the start of the first swimlane with
    /// indentation 0. When no activity is found, it goes at the end of the last swimlane.
    /// </summary>
    private GanttStructure ResolveStructure(GanttStructure structure)
    {
        int swimlaneIndex = 0;
        int localActivityIndex = 0;
        var indentationLevel = 0;

        if (InsertAfterIndex > 0)
        {
            var current = structure.ActivityFromIndex(InsertAfterIndex);
            if (current is not null)
            {
                swimlaneIndex = current.Value.Swimlane;
                // The local index is the number of activities before the found one in its
                // swimlane. The new activity is inserted at that position.
                localActivityIndex = structure.Swimlanes[swimlaneIndex]
                                                .Activities.TakeWhile(o => o.StructureKey != current.Value.Activity.StructureKey)
                                                .Count();

                // Counting in the previous swimlane finds no match there, so the count is that
                // swimlane's full length. The activity is therefore appended at its end.
                if (localActivityIndex == 0)
                {
                    //The activity opens its swimlane, so count within the previous swimlane instead
                    swimlaneIndex -= 1;
                    localActivityIndex = structure.Swimlanes[swimlaneIndex]
                                                    .Activities.TakeWhile(o => o.StructureKey != current.Value.Activity.StructureKey)
                                                    .Count();
                }
            }
            else if (structure.Swimlanes.Count > 0)
            {
                swimlaneIndex = structure.Swimlanes.Count - 1;
                localActivityIndex = structure.Swimlanes[swimlaneIndex].Activities.Count;
            }
            // The indentation is copied from the activity at InsertAfterIndex - 1, if there is
            // one.
            var refActivity = structure.ActivityFromIndex(InsertAfterIndex - 1);
            if (refActivity is not null) indentationLevel = refActivity.Value.Activity.IndentationLevel;
        }
        var targetSwimlane = structure.Swimlanes[swimlaneIndex];
        var newActivity = CreateActivity(indentationLevel);

        return structure with { Swimlanes = structure.Swimlanes.Select(swimlane => PipeSwimlane(swimlane, targetSwimlane, localActivityIndex, newActivity)).ToImmutableList() };
    }

    /// <summary>
    /// Resolves the activity insertion into the Gantt document object.
    /// </summary>
    /// <param name="input">The Gantt document object to update.</param>
    /// <returns>The updated Gantt document object with the specified activity inserted.</returns>
    public GanttObject Resolve(GanttObject input)
    {
        // An index past the total activity count leaves the object unchanged.
        if (InsertAfterIndex > input.Structure.GetActivitiesCount()) return input;

        var structure = ResolveStructure(input.Structure);
        return input.WithStructure(structure);
    }
}
