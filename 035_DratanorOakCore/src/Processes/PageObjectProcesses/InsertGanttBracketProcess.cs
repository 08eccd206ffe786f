/*
 * Adds one bracket, built from the constructor's key, position, start date, end date and label, to
 * a Gantt object's brackets. Swimlanes and milestones are left as they were, and the object is
 * returned with the new structure.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Oak.Core.Gantt;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class InsertGanttBracketProcess(
    GanttBracketKey key,
    IGanttBracketPosition position,
    DateTime startDate,
    DateTime endDate,
    Text label) : IProcess<GanttObject, GanttObject>
{
    public DateTime EndDate { get; } = endDate;
    public GanttBracketKey Key { get; } = key;
    public Text Label { get; } = label;
    public IGanttBracketPosition Position { get; } = position;
    public DateTime StartDate { get; } = startDate;

    private GanttStructure ResolveStructure(GanttStructure structure)
    {
        // Only Brackets differs in the record copy made by with, and every other structure member
        // carries over.
        return structure with
        {
            Brackets = structure.Brackets.Add(new GanttBracket(
                Key,
                Position,
                StartDate,
                EndDate,
                Label
            ))
        };
    }

    /// <inheritdoc cref="IProcess{TInput, TOutput}.Resolve(TInput)"/>
    public GanttObject Resolve(GanttObject input)
    {
        // The object itself changes only through WithStructure, after the bracket has been added.
        var structure = ResolveStructure(input.Structure);
        return input.WithStructure(structure);
    }
}
