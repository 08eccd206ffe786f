/*
 * Replaces the header text of one Gantt column and applies the operation's text style mode to that
 * column's header cell. Resolve builds a new structure, with the column list mapped through
 * MapColumns, and a new style, then attaches both to the input through WithStructure and
 * WithStyle.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.SyntaxStructure.Modules;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttColumnDescriptionProcess(StructureDimensionKey columnKey, TextContentSetOperation value) : IProcess<GanttObject, GanttObject>
{
    public StructureDimensionKey ColumnKey { get; } = columnKey;
    public TextContentSetOperation Value { get; } = value;

    private GanttColumn MapColumns(GanttColumn column)
    {
        // Columns are matched on StructureKey; the others are returned unchanged, and the list
        // keeps its order.
        if (column.StructureKey != ColumnKey) return column;
        return SetValueToColumn(column);
    }

    private GanttStructure ResolveStructure(GanttStructure structure)
    {
        return structure with { Columns = [.. structure.Columns.Select(MapColumns)] };
    }

    private IStaticGanttObjectStyle ResolveStyle(IStaticGanttObjectStyle style)
    {
        var target = new TextInSpecificCellsCustomizationTarget(
            [new CellStructureKey(ColumnKey, GanttStructure.HeaderRowKey)]);
        return style.ApplyDataTextStyle(target, Value.TextStyleSetMode);
    }

    private GanttColumn SetValueToColumn(GanttColumn column) =>
        column with { Header = Value.Content };

    public GanttObject Resolve(GanttObject input)
    {
        var newStructure = ResolveStructure(input.Structure);
        var newStyle = ResolveStyle(input.Style);
        return input
            .WithStructure(newStructure)
            .WithStyle(newStyle);
    }
}
