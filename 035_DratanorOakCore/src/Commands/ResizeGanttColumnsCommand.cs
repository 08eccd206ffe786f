/*
 * Immutable request carrying per-column widths for one Gantt page object; unlike the table resize,
 * each column key maps to its own length.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Tables;
using Dratanor.Elements.Primitives;

namespace Dratanor.Oak.Core.Commands;

public sealed class ResizeGanttColumnsCommand
{
    /// <summary>
    /// Neither argument is null-checked.
    /// </summary>
    public ResizeGanttColumnsCommand(
        PageObjectKey pageObjectKey,
        ImmutableDictionary<StructureDimensionKey, GridLength> sizes)
    {
        PageObjectKey = pageObjectKey;
        Sizes = sizes;
    }

    public PageObjectKey PageObjectKey { get; }
    public ImmutableDictionary<StructureDimensionKey, GridLength> Sizes { get; }
}
