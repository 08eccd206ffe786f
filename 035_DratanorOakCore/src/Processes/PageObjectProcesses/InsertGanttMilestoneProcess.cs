/*
 * Adds one milestone, built from the constructor's key, date, position and label, to a Gantt
 * object's milestones. The object is returned with that structure.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class InsertGanttMilestoneProcess(GanttMilestoneKey ganttMilestoneKey,
                                                DateTime dateTime,
                                                IGanttMilestonePosition position,
                                                Text label) : IProcess<GanttObject, GanttObject>
{
    public DateTime DateTime { get; } = dateTime;
    public GanttMilestoneKey GanttMilestoneKey { get; } = ganttMilestoneKey;
    public Text Label { get; } = label;
    public IGanttMilestonePosition Position { get; } = position;

    private GanttStructure ResolveStructure(GanttStructure structure)
    {
        // Only Milestones differs in the copy made by with, so swimlanes and brackets are kept as
        // they were.
        return structure with { Milestones = structure.Milestones.Add(new GanttMilestone(GanttMilestoneKey, DateTime, Position, Label)) };
    }

    /// <inheritdoc cref="IProcess{TInput, TOutput}.Resolve(TInput)"/>
    public GanttObject Resolve(GanttObject input)
    {
        // The structure is resolved first and then set on the object through WithStructure.
        var structure = ResolveStructure(input.Structure);
        return input.WithStructure(structure);
    }
}
