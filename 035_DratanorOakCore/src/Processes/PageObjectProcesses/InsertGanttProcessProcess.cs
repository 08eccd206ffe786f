using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

/// <summary>
/// Adds a new process with the given key and dates to the activity whose key equals ActivityKey.
/// </summary>
public sealed class InsertGanttProcessProcess(
    StructureDimensionKey activityKey,
    GanttProcessKey ganttProcessKey,
    DateTime start,
    DateTime end) : IProcess<GanttObject, GanttObject>
{
    public StructureDimensionKey ActivityKey { get; } = activityKey;
    public DateTime End { get; } = end;
    public GanttProcessKey GanttProcessKey { get; } = ganttProcessKey;
    public DateTime Start { get; } = start;

    /// <summary>
    /// Adds a new <see cref="GanttProcess"/> to the specified <see cref="GanttActivity"/>.
    /// </summary>
    /// <param name="activity">The activity to which the process will be added.</param>
    /// <returns>The updated <see cref="GanttActivity"/> with the new process added.</returns>
    private GanttActivity AddToActivityProcess(GanttActivity activity)
    {
        // The new process always starts with an empty label.
        var addedProcess = new GanttProcess(GanttProcessKey, Start, End, Text.Empty);

        return activity with { Processes = activity.Processes.Add(addedProcess) };
    }

    /// <summary>
    /// Applies a add process operation to the specified activity.
    /// </summary>
    /// <param name="activity">The activity to potentially modify.</param>
    /// <returns>The updated activity if it matches the target key; otherwise, the original activity.</returns>
    private GanttActivity MapActivities(GanttActivity activity)
    {
        // Every activity whose key matches receives the process. If no activity matches, the
        // structure comes back with equal contents.
        if (activity.StructureKey != ActivityKey) return activity;

        return AddToActivityProcess(activity);
    }

    /// <summary>
    /// Creates a new swimlane with updated activities after applying add operations.
    /// </summary>
    /// <param name="swimlane">The swimlane to map.</param>
    /// <returns>A new swimlane with mapped activities.</returns>
    private GanttSwimlane MapSwimlane(GanttSwimlane swimlane)
    {
        var activities = swimlane.Activities.Select(MapActivities).ToImmutableList();
        return swimlane with { Activities = activities };
    }

    /// <summary>
    /// Resolves the structure by mapping all swimlanes with the add process operations.
    /// </summary>
    /// <param name="structure">The original structure to resolve.</param>
    /// <returns>A new structure with add operations applied to all swimlanes.</returns>
    private GanttStructure ResolveStructure(GanttStructure structure)
    {
        // All swimlanes are rebuilt, because the target activity may sit in any of them.
        var swimlanes = structure.Swimlanes.Select(MapSwimlane).ToImmutableList();
        return structure with { Swimlanes = swimlanes };
    }

    /// <inheritdoc cref="IProcess{TInput, TOutput}.Resolve(TInput)"/>
    public GanttObject Resolve(GanttObject input)
    {
        var structure = ResolveStructure(input.Structure);
        return input.WithStructure(structure);
    }
}
