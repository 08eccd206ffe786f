/*
 * Adds one bar, with the given key, start and end and an empty label, to every activity whose
 * structure key equals ActivityKey. Resolve maps each swimlane, and each swimlane maps its
 * activities into new immutable lists. Only matching activities change; if none matches, the
 * rebuilt structure has the same content as before.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses.Gantt;

public sealed class InsertGanttBarProcess : IProcess<GanttObject, GanttObject>
{
    public InsertGanttBarProcess(StructureDimensionKey activityKey, GanttBarKey barKey, DateTime start, DateTime end)
    {
        ActivityKey = activityKey;
        BarKey = barKey;
        Start = start;
        End = end;
    }

    public StructureDimensionKey ActivityKey { get; }

    public GanttBarKey BarKey { get; }

    public DateTime End { get; }

    public DateTime Start { get; }

    GanttActivity AddToActivityProcess(GanttActivity activity)
    {
        // The new bar is appended after any existing bars.
        return activity with
        {
            Bars = activity.Bars.Add(new(BarKey, Start, End, Text.Empty))
        };
    }

    GanttActivity MapActivities(GanttActivity activity)
    {
        // Activities that do not match are passed through as the same instance.
        if (activity.StructureKey != ActivityKey) return activity;

        return AddToActivityProcess(activity);
    }

    GanttSwimlane MapSwimlane(GanttSwimlane swimlane)
    {
        return swimlane with
        {
            Activities = swimlane.Activities.Select(MapActivities).ToImmutableList()
        };
    }

    GanttStructure ResolveStructure(GanttStructure structure)
    {
        return structure with
        {
            Swimlanes = structure.Swimlanes.Select(MapSwimlane).ToImmutableList()
        };
    }

    public GanttObject Resolve(GanttObject input)
    {
        var structure = ResolveStructure(input.Structure);

        return input.WithStructure(structure);
    }
}
