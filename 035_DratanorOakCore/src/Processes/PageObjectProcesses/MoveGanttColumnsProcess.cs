/*
 * Moves the Gantt columns named in ColumnKeys to the possibly null target ToKey by handing both to
 * the structure's MoveColumns, then wraps the resulting structure back into the object.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class MoveGanttColumnsProcess(ImmutableArray<StructureDimensionKey> columnKeys, StructureDimensionKey? toKey) : IProcess<GanttObject, GanttObject>
{
    public ImmutableArray<StructureDimensionKey> ColumnKeys { get; } = columnKeys;
    public StructureDimensionKey? ToKey { get; } = toKey;

    public GanttObject Resolve(GanttObject input)
    {
        var structure = input.Structure.MoveColumns(ColumnKeys, ToKey);
        return input.WithStructure(structure);
    }
}
