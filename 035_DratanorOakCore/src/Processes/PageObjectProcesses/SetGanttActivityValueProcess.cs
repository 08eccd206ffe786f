/*
 * Writes text content into one cell of a Gantt activity and applies the operation's text style to
 * that cell. The structure pass maps every swimlane and every activity. Only the activity whose
 * key equals ActivityKey has a field replaced. The style pass targets the single cell addressed by
 * the column and activity keys. Resolve combines both results into the returned object.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttActivityValueProcess(StructureDimensionKey activityKey, StructureDimensionKey columnKey, TextContentSetOperation value)
    : IProcess<GanttObject, GanttObject>
{
    public StructureDimensionKey ActivityKey { get; } = activityKey;

    public StructureDimensionKey ColumnKey { get; } = columnKey;

    public TextContentSetOperation Value { get; } = value;

    private GanttActivity MapActivities(GanttActivity activity)
    {
        // Keys are compared by equality. If no activity matches, the structure is rebuilt with the
        // same content, but the style step still runs for that cell.
        if (activity.StructureKey != ActivityKey)
        {
            return activity;
        }
        return SetValueToActivity(activity);
    }

    private GanttSwimlane MapSwimlane(GanttSwimlane swimlane)
    {
        return swimlane with
        {
            Activities = swimlane.Activities
                .Select(MapActivities)
                .ToImmutableList(),
        };
    }

    private GanttStructure ResolveStructure(GanttStructure structure)
    {
        return structure with
        {
            Swimlanes = structure.Swimlanes
                .Select(MapSwimlane)
                .ToImmutableList(),
        };
    }

    private IStaticGanttObjectStyle ResolveStyle(IStaticGanttObjectStyle style)
    {
        // The target is a single cell, formed from the column key and the activity key.
        var target = new TextInSpecificCellsCustomizationTarget([new CellStructureKey(ColumnKey, ActivityKey)]);
        return style.ApplyDataTextStyle(target, Value.TextStyleSetMode);
    }

    private GanttActivity SetValueToActivity(GanttActivity activity)
    {
        // The column key selects the field: the comment column writes Comment, and the responsible
        // column writes Responsible. Any other column key, including one that belongs to no known
        // column, falls through to Description.
        if (ColumnKey == GanttColumn.CommentColumnKey)
        {
            return activity with
            {
                Comment = Value.Content
            };
        }
        if (ColumnKey == GanttColumn.ResponsibleColumnKey)
        {
            return activity with
            {
                Responsible = Value.Content
            };
        }
        return activity with
        {
            Description = Value.Content
        };
    }

    public GanttObject Resolve(GanttObject input)
    {
        var structure = ResolveStructure(input.Structure);
        var style = ResolveStyle(input.Style);
        return input.WithStructure(structure)
            .WithStyle(style);
    }
}
