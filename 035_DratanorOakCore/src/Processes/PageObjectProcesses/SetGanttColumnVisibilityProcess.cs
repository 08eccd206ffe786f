/*
 * Shows or hides a single Gantt column by key, passing the work to the structure's ShowColumn or
 * HideColumn.
 */
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttColumnVisibilityProcess(StructureDimensionKey key, bool visible) : IProcess<GanttStructure, GanttStructure>
{
    public StructureDimensionKey Key { get; } = key;
    public bool Visibility { get; } = visible;

    public GanttStructure Resolve(GanttStructure input)
    {
        // False hides the column; true shows it.
        if (!Visibility) return input.HideColumn(Key);

        return input.ShowColumn(Key);
    }
}
